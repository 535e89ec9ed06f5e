using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using SaveDataLib;
using Xunit;

namespace Redshift.Tests
{
    /// <summary>
    /// Saving and loading through SaveObjectManager and the Storage replacement. It shares the
    /// game's collection, which points the saves at a folder of the test run.
    /// </summary>
    [Collection("game")]
    public class StorageTests
    {
        private sealed class Bytes : SaveObject
        {
            public byte[] Data = new byte[0];

            public Bytes(string fileName) : base(fileName) { }

            public override void InitFromByteArray(byte[] byteArray) { Data = byteArray; }

            public override byte[] ByteArray { get { return Data; } }
        }

        private static void UpdateUntil(SaveObjectManager manager, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                manager.Update();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        [Fact]
        public void SavedObjectIsReadBackByANewManager()
        {
            SaveObjectManager writer = new SaveObjectManager("Storage Tests", PlayerIndex.One);
            Bytes saved = new Bytes("round trip") { Data = new byte[] { 1, 2, 3, 250 } };
            writer.AddSaveObject(saved);
            saved.SaveRequested = true;
            UpdateUntil(writer, () => !saved.SaveRequested);
            Assert.False(saved.SaveFailed);

            SaveObjectManager reader = new SaveObjectManager("Storage Tests", PlayerIndex.One);
            Bytes loaded = new Bytes("round trip");
            reader.AddSaveObject(loaded);
            loaded.LoadRequested = true;
            UpdateUntil(reader, () => !loaded.LoadRequested);
            Assert.False(loaded.LoadFailed);
            Assert.Equal(saved.Data, loaded.Data);
        }

        [Fact]
        public void LoadWithNoFileYetSucceedsAndKeepsTheData()
        {
            SaveObjectManager reader = new SaveObjectManager("Storage Tests", PlayerIndex.One);
            Bytes loaded = new Bytes("never written") { Data = new byte[] { 7 } };
            reader.AddSaveObject(loaded);
            loaded.LoadRequested = true;
            UpdateUntil(reader, () => !loaded.LoadRequested);
            Assert.False(loaded.LoadFailed);
            Assert.Equal(new byte[] { 7 }, loaded.Data);
        }
    }
}
