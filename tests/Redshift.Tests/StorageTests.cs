/*
 * Tests for SaveObjectManager's save and load cycle, using a SaveObject subclass that holds raw
 * bytes and can be set to reject its data on load. A test raises SaveRequested or LoadRequested
 * and then calls Update until the manager clears that flag. It then checks the matching failure
 * flag and the data. Managers opened with the same name read what another manager wrote, which the
 * round trip depends on. The last test runs on the game thread through the shared GameRun fixture
 * and briefly clears the device field that all managers share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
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
        /// <summary>
        /// The collection's shared fixture. Only the device test uses it, to run code on the game
        /// thread.
        /// </summary>
        private readonly GameRun run;

        public StorageTests(GameRun run) { this.run = run; }

        /// <summary>
        /// The bytes it saves are exactly Data, and a load replaces Data with the bytes read.
        /// </summary>
        private sealed class Bytes : SaveObject
        {
            public byte[] Data = new byte[0];
            /// <summary>
            /// When set, InitFromByteArray throws, so a load fails even though saving works.
            /// </summary>
            public bool Corrupt;

            public Bytes(string fileName) : base(fileName) { }

            public override void InitFromByteArray(byte[] byteArray)
            {
                if (Corrupt) throw new InvalidDataException();
                Data = byteArray;
            }

            public override byte[] ByteArray { get { return Data; } }
        }

        /// <summary>
        /// Polls the manager every 5 ms for up to 10 s. The final assert turns a timeout into a
        /// test failure rather than a hang.
        /// </summary>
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
            // The manager clears SaveRequested once it has handled the request, whether the save
            // worked or not.
            UpdateUntil(writer, () => !saved.SaveRequested);
            Assert.False(saved.SaveFailed);

            // A second manager with the same name reads the file the first one wrote.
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
            // No file named "never written" exists yet, so the load has nothing to read.
            SaveObjectManager reader = new SaveObjectManager("Storage Tests", PlayerIndex.One);
            Bytes loaded = new Bytes("never written") { Data = new byte[] { 7 } };
            reader.AddSaveObject(loaded);
            loaded.LoadRequested = true;
            UpdateUntil(reader, () => !loaded.LoadRequested);
            Assert.False(loaded.LoadFailed);
            // A missing file counts as success, and Data keeps the value it had before the load.
            Assert.Equal(new byte[] { 7 }, loaded.Data);
        }

        [Fact]
        public void FailedWritesAndRejectedLoadsAreReportedAndTheManagerGoesOn()
        {
            SaveObjectManager manager = new SaveObjectManager("Storage Tests", PlayerIndex.One);
            Bytes blocked = new Bytes("blocked") { Data = new byte[] { 1 } };
            Bytes corrupt = new Bytes("corrupt") { Data = new byte[] { 2 }, Corrupt = true };
            manager.AddSaveObject(blocked);
            manager.AddSaveObject(corrupt);
            // A folder stands where the save file would go.
            Directory.CreateDirectory(Path.Combine(GameRun.SaveFolder, "Storage Tests", "blocked"));
            blocked.SaveRequested = true;
            UpdateUntil(manager, () => !blocked.SaveRequested);
            // Writing onto a folder fails, and that failure appears in SaveFailed rather than as
            // an exception.
            Assert.True(blocked.SaveFailed);

            corrupt.SaveRequested = true;
            UpdateUntil(manager, () => !corrupt.SaveRequested);
            // The corrupt object saves normally; only its InitFromByteArray rejects data.
            Assert.False(corrupt.SaveFailed);
            corrupt.LoadRequested = true;
            UpdateUntil(manager, () => !corrupt.LoadRequested);
            // The exception thrown inside InitFromByteArray is reported as LoadFailed, and the
            // same manager still handles the request.
            Assert.True(corrupt.LoadFailed);
        }

        [Fact]
        public void AManagerWhoseSharedDeviceAnotherDroppedSeesItDisconnected()
        {
            SaveObjectManager manager = new SaveObjectManager("Storage Tests", PlayerIndex.One);
            Bytes saved = new Bytes("shared device") { Data = new byte[] { 3 } };
            manager.AddSaveObject(saved);
            saved.SaveRequested = true;
            UpdateUntil(manager, () => !saved.SaveRequested);
            run.Play(Steps());

            // On the game thread, so the game's own manager never sees the device gone.
            IEnumerable<bool> Steps()
            {
                // storageDevice is a static field, so every manager shares one device.
                FieldInfo device = typeof(SaveObjectManager).GetField("storageDevice", BindingFlags.NonPublic | BindingFlags.Static);
                object shared = device.GetValue(null);
                try
                {
                    // Another manager that saw the device disconnect has dropped it.
                    device.SetValue(null, null);
                    manager.Update();
                    Assert.True(manager.DeviceDisconnected);
                }
                finally
                {
                    // Restoring the field in finally gives the game and later tests their device
                    // back, even if the assert fails.
                    device.SetValue(null, shared);
                }
                // The yield break makes Steps an iterator, so Play can run its body, which is a
                // single step.
                yield break;
            }
        }
    }
}
