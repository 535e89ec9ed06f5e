/*
 * Turns a line-based script into action templates. The script is split into blocks: a line ending
 * in ':' names a block, and the lines ending in ';' after it are joined into one string that
 * ParseAction turns into a template tree. ParseString returns the block named main, and
 * ParseBossString returns the stage blocks in number order. Every other block becomes a named
 * template in namedTemplates. TemplateReference looks names up only when an instance is requested,
 * so a block may refer to one defined further down. Leaf actions come from the ITemplateParser
 * list, matched on ActionID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ShmupEngineLib.action.template;
using System.Text;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    public sealed class ActionTemplateParser
    {
        #region Fields
        private Dictionary<string, CustomTemplate> namedTemplates;

        private List<ITemplateParser> parsers;
        #endregion

        public ActionTemplateParser()
        {
            // Built-in parsers come first. ParseAction uses the first parser whose ActionID
            // matches, so a parser added later with the same ID is never reached.
            parsers = new List<ITemplateParser>();
            parsers.Add(new MoveToParser());
            parsers.Add(new WaitParser());
            parsers.Add(new AccelerateParser());
            parsers.Add(new RotateToParser());
            parsers.Add(new KillParser());
            parsers.Add(new DisplaMessageParser());
            parsers.Add(new InputMessageParser());
            parsers.Add(new PlayerChargeParser());
        }

        public void AddParser(ITemplateParser parser)
        {
            parsers.Add(parser);
        }

        /// <summary>
        /// Each call replaces namedTemplates. From then on, references created by an earlier call
        /// resolve against the new dictionary.
        /// </summary>
        public IActionTemplate[] ParseBossString(string rawData)
        {
            namedTemplates = new Dictionary<string, CustomTemplate>();
            
            // trim out whitespace around data
            string data = rawData.Trim();

            // Keyed by the number after "stage" in a header such as stage2:.
            Dictionary<int, IActionTemplate> stageNamedTemplates = new Dictionary<int, IActionTemplate>();

            StringBuilder actionPart = new StringBuilder();
            string namePart = null;

            // Splitting on '\n' leaves a '\r' at the end of Windows-style lines; the Trim below
            // removes it.
            string[] lines = data.Split('\n');
            // Comment lines after the final block don't close it; its last action line does.
            int last = LastContentLine(lines);
            for (int i = 0; i < lines.Length; i++)
            {
                // trim out whitespace around line
                string line = lines[i].Trim();

                // skip blank or commented-out lines
                if (line.Length == 0 || line.StartsWith("//"))
                    continue;

                // eliminate line comments
                int commentIndex = line.IndexOf("//");
                if (commentIndex >= 0)
                    line = line.Substring(0, commentIndex).TrimEnd();

                // A line ending in neither ';' nor ':' adds nothing to the action text.
                char lastChar = line[line.Length - 1];
                if (lastChar == ';')
                    actionPart.Append(line);

                // A header closes the block before it. The last content line closes the final
                // block after its action has been appended above. A header on the last content
                // line is saved, but its block is never parsed.
                if (lastChar == ':' || i == last)
                {
                    // Perform parsing of previous template
                    if (namePart != null)
                    {
                        // Drops the trailing ';' so that Split in ParseAction doesn't produce an
                        // empty last part. A header with no action lines leaves actionPart empty,
                        // and Substring then throws ArgumentOutOfRangeException.
                        IActionTemplate template = ParseAction(actionPart.ToString().Substring(0, actionPart.Length - 1));
                        actionPart = new StringBuilder();

                        if (namePart.StartsWith("stage"))
                        {
                            // Non-numeric text after "stage" makes Convert.ToInt32 throw
                            // FormatException, and a repeated stage number makes Add throw
                            // ArgumentException.
                            int stage = Convert.ToInt32(namePart.Substring(5, namePart.Length - 5));
                            stageNamedTemplates.Add(stage, template);
                        }
                        else
                        {
                            // A header like fire(a, b) gives the name fire and the trimmed
                            // parameter names a and b. A header without parentheses declares none.
                            string name = namePart.Split('(')[0];
                            string[] vars = { };
                            if (namePart.Split('(', ')').Length > 1)
                            {
                                vars = namePart.Split('(', ')')[1].Split(',');
                                for (int k = 0; k < vars.Length;++k )
                                {
                                    vars[k] = vars[k].Trim();
                                }
                            }
                            namedTemplates.Add(name, new CustomTemplate(template, vars));
                        }
                    }

                    // Save name part
                    namePart = line.Substring(0, line.Length - 1);
                }
            }

            // Stages must be numbered 1 to N with no gaps: slot i takes stage i + 1, and a missing
            // number throws KeyNotFoundException. For stage1, stage2 and stage3 the array is
            // [stage1, stage2, stage3].
            IActionTemplate[] outputTemplates = new IActionTemplate[stageNamedTemplates.Values.Count];
            for (int i = 0; i < stageNamedTemplates.Values.Count; ++i)
            {
                outputTemplates[i] = stageNamedTemplates[i + 1];
            }

            return outputTemplates;
        }

        /// <summary>
        /// Scans blocks the same way as ParseBossString, and returns null when no block is named
        /// main.
        /// </summary>
        public IActionTemplate ParseString(string rawData)
        {
            namedTemplates = new Dictionary<string, CustomTemplate>();

            // trim out whitespace around data
            string data = rawData.Trim();

            IActionTemplate mainTemplate = null;

            StringBuilder actionPart = new StringBuilder();
            string namePart = null;

            string[] lines = data.Split('\n');
            // Comment lines after the final block don't close it; its last action line does.
            int last = LastContentLine(lines);
            for (int i = 0; i < lines.Length; i++)
            {
                // trim out whitespace around line
                string line = lines[i].Trim();

                // skip blank or commented-out lines
                if (line.Length == 0 || line.StartsWith("//"))
                    continue;

                // eliminate line comments
                int commentIndex = line.IndexOf("//");
                if (commentIndex >= 0)
                    line = line.Substring(0, commentIndex).TrimEnd();

                char lastChar = line[line.Length - 1];
                if (lastChar == ';')
                    actionPart.Append(line);

                if (lastChar == ':' || i == last)
                {
                    // Perform parsing of previous template
                    if (namePart != null)
                    {
                        IActionTemplate template = ParseAction(actionPart.ToString().Substring(0, actionPart.Length - 1));
                        actionPart = new StringBuilder();

                        // Only the exact header main: is picked. If main appears twice, the later
                        // block wins.
                        if (namePart == "main")
                        {
                            mainTemplate = template;
                        }
                        else
                        {
                            string name = namePart.Split('(')[0];
                            string[] vars = { };
                            if (namePart.Split('(', ')').Length > 1)
                            {
                                vars = namePart.Split('(', ')')[1].Split(',');
                                for (int k = 0; k < vars.Length; ++k)
                                {
                                    vars[k] = vars[k].Trim();
                                }
                            }
                            // A duplicate name makes Add throw ArgumentException.
                            namedTemplates.Add(name, new CustomTemplate(template, vars));
                        }
                    }

                    // Save name part
                    namePart = line.Substring(0, line.Length - 1);
                }
            }

            return mainTemplate;
        }

        /// <summary>
        /// The text is one block's statements joined by ';', and the first part decides the
        /// template. For concurrent, sequence and repeat(n), each later part becomes one child. Any
        /// other first part is read as a single call, and its remaining parts are not used. Parts
        /// are split flatly, so a child that is itself concurrent or sequence gets no children of
        /// its own.
        /// </summary>
        public IActionTemplate ParseAction(string text)
        {
            string[] parts = text.Split(';');
            switch (parts[0])
            {
                case "concurrent":
                    LinkedList<IActionTemplate> concurrents = new LinkedList<IActionTemplate>();
                    for(int i = 1; i < parts.Length;++i)
                    {
                        concurrents.AddLast(ParseAction(parts[i]));
                    }
                    return new ConcurrentActionTemplate(concurrents.ToArray());
                case "sequence":
                    return parseSequence(parts,1);
                case "null":
                    return NullActionTemplate.Instance;
            }

            // Parse parameter section
            string actionType = parts[0];
            string actionType2 = actionType;
            string[] actionParams = { };
            // Finds the first '(' and takes everything between it and the last character as the
            // argument list. For wait(30), i is 4 and Substring(5, 8 - 6) gives 30. The closing
            // ')' is assumed to be the final character. Without '(' there are no arguments.
            for (int i = 0; i < actionType.Length; ++i)
			{
                if (actionType[i].Equals('('))
                {
                    actionType2 = actionType.Substring(0, i);
                    actionParams = actionType.Substring(i + 1, actionType.Length - (i + 2)).Split(',');
                    break;
                }
			}
            for (int i = 0; i < actionParams.Length; i++)
                actionParams[i] = actionParams[i].Trim();
            actionType = actionType2;

            // repeat(n) repeats a sequence made of all following parts. n is parsed as a number
            // expression, and any further arguments in the parentheses are ignored.
            if (actionType == "repeat")
            {
                IActionParam repeatCount = ActionParamParser.Instance.GetNumberFromText(actionParams[0]);
                return new RepeatActionTemplate(repeatCount,parseSequence(parts,1));
            }

            // Matching uses the name without its arguments, and the matching parser is handed this
            // instance along with the trimmed arguments.
            foreach (ITemplateParser parser in parsers)
                if (parser.ActionID == actionType)
                    return parser.Parse(this,actionParams);

            // An unknown name becomes a reference to a named template. The name is checked only
            // when GetInstance runs, so a misspelled name shows up then as KeyNotFoundException,
            // not during parsing.
            IActionParam[] namedParams = new IActionParam[actionParams.Length];
            for (int i = 0; i < actionParams.Length; i++)
                namedParams[i] = ActionParamParser.Instance.GetNumberFromText(actionParams[i]);

            return new TemplateReference(this, actionType, namedParams);
        }

        /// <summary>
        /// The index of the last line that is neither blank nor a comment.
        /// </summary>
        private static int LastContentLine(string[] lines)
        {
            // Stops at index 0 even if that line is blank or a comment, so a script with no
            // content lines gives 0.
            int last = lines.Length - 1;
            while (last > 0 && (lines[last].Trim().Length == 0 || lines[last].Trim().StartsWith("//"))) last--;
            return last;
        }

        /// <summary>
        /// Each part from startPos onward becomes one child, in order. A startPos past the end
        /// gives an empty sequence.
        /// </summary>
        private ActionSequenceTemplate parseSequence(string[] parts, int startPos)
        {
            LinkedList<IActionTemplate> templates = new LinkedList<IActionTemplate>();
            for (int i = startPos; i < parts.Length; ++i)
            {
                templates.AddLast(ParseAction(parts[i]));
            }

            return new ActionSequenceTemplate(templates.ToArray());
        }

        /// <summary>
        /// A call to a named template. Arguments are stored by position with empty names until the
        /// target's parameter names are looked up.
        /// </summary>
        private class TemplateReference : IActionTemplate
        {
            private ActionTemplateParser parser;
            private string name;
            private NamedParamAssignment[] paramAssignments;

            public TemplateReference(ActionTemplateParser parser, string name, params IActionParam[] namedParams)
            {
                this.parser = parser;
                this.name = name;

                paramAssignments = new NamedParamAssignment[namedParams.Length];
                for (int i = 0; i < namedParams.Length;++i)
                {
                    paramAssignments[i] = new NamedParamAssignment("", namedParams[i]);
                }
            }

            #region IActionTemplate Members

            /// <summary>
            /// Each stored argument is first resolved through EvaluateNamedParam against the
            /// caller's assignments, then renamed to the target's declared name at the same
            /// position. More arguments than declared names throw IndexOutOfRangeException.
            /// </summary>
            public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
            {
                NamedParamAssignment[] assignments = new NamedParamAssignment[paramAssignments.Length];
                for (int i = 0; i < paramAssignments.Length;++i)
                {
                    assignments[i] 
                        = new NamedParamAssignment(
                            parser.namedTemplates[name].ActionParamNames[i],
                            paramAssignments[i].Param.EvaluateNamedParam(namedParamAssignments));
                }
                IActionTemplate template = parser.namedTemplates[name].Template;

                return template.GetInstance(assignments);
            }

            #endregion
        }

        /// <summary>
        /// Pairs a parsed block with its declared parameter names, in declaration order.
        /// </summary>
        private struct CustomTemplate
        {
            private IActionTemplate template;
            public IActionTemplate Template
            {
                get { return template; }
            }

            private string[] actionParamNames;
            public string[] ActionParamNames
            {
                get { return actionParamNames; }
            }

            public CustomTemplate(IActionTemplate template, params string[] actionParamNames)
            {
                this.template = template;
                this.actionParamNames = actionParamNames;
            }
        }
    }
}
