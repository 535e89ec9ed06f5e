namespace ShmupEngineLib.utils
{
    /// <summary>
    /// Math constants as floats, so sprite and emitter angles need no casts.
    /// </summary>
    public static class FastMath
    {
        public const float PI = (float)System.Math.PI;
    }
}
