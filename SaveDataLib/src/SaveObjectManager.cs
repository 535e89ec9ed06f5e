/*
 * Carries out pending saves and loads of registered SaveObjects against one storage container,
 * driven by repeated calls to Update. While no device is selected, the first object with a pending
 * request opens the device selector asynchronously, and GetStorageDevice records the outcome. Once
 * a device is selected, each Update starts at most one container operation, saves before loads.
 * The matching callback writes or reads the bytes, sets the object's failure flag, clears its
 * request and frees the manager for the next one. The selected device is static, so every manager
 * shares it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace SaveDataLib
{
    public sealed class SaveObjectManager
    {
        /// <summary>
        /// Name of the container opened for every save and load of this manager.
        /// </summary>
        readonly string containerName;

        PlayerIndex player;
        /// <summary>
        /// Static, so a device chosen through one manager serves all of them, and a disconnect seen
        /// by one clears it for every manager.
        /// </summary>
        private static StorageDevice storageDevice;

        /// <summary>
        /// Set only by GetStorageDevice after it gets a connected device, and cleared again on a
        /// failed selection or a disconnect.
        /// </summary>
        bool deviceSelected;
        bool deviceSelectFailed;
        bool deviceDisconnected;
        /// <summary>
        /// True while a selector is open, so Update neither shows a second one nor uses the device
        /// before the callback has run.
        /// </summary>
        bool showStorageDeviceRequested;
        /// <summary>
        /// True from the start of a container open until its callback finishes, so only one save or
        /// load is in flight at a time.
        /// </summary>
        bool isUsingContainer;

        /// <summary>
        /// The object the pending container callback works on. The callbacks pass null as state and
        /// read this field instead.
        /// </summary>
        SaveObject accessedSaveObject;

        List<SaveObject> saveObjectList;

        public bool DeviceSelectFailed
        {
            get { return deviceSelectFailed; }
        }

        public bool DeviceDisconnected
        {
            get { return deviceDisconnected; }
        }

        public SaveObjectManager(string containerName, PlayerIndex player)
        {
            this.containerName = containerName;
            
            this.player = player;

            deviceSelected = false;
            showStorageDeviceRequested = false;
            isUsingContainer = false;

            saveObjectList = new List<SaveObject>();
        }

        public void AddSaveObject(SaveObject saveObject)
        {
            saveObjectList.Add(saveObject);
        }

        public void RemoveSaveObject(SaveObject saveObject)
        {
            saveObjectList.Remove(saveObject);
        }

        public void Update()
        {
            // The selector is shown only while the Guide is hidden, no device is chosen and no
            // selection is already pending.
            if (!Guide.IsVisible && !deviceSelected && !showStorageDeviceRequested)
            {
                foreach (SaveObject saveObject in saveObjectList)
                {
                    // One selector serves all pending requests, so the loop stops at the first
                    // object that needs a device.
                    if (saveObject.SaveRequested || saveObject.LoadRequested)
                    {
                        try
                        {
                            StorageDevice.BeginShowSelector(player,
                                new AsyncCallback(GetStorageDevice), null);

                            showStorageDeviceRequested = true;
                        }

                        catch (GuideAlreadyVisibleException) { }

                        // If the Guide was already visible, showStorageDeviceRequested stays false
                        // and the next Update tries again.
                        return;
                    }
                }
            }

            // Waits while a container operation runs, because accessedSaveObject can hold only one
            // object.
            if (deviceSelected && !isUsingContainer)
            {
                // A device that disconnects drops the selection, so pending requests trigger a new
                // selector on the next Update. Another manager may already have dropped it.
                if (storageDevice == null || !storageDevice.IsConnected)
                {
                    deviceSelected = false;
                    storageDevice = null;
                    showStorageDeviceRequested = false;
                    deviceDisconnected = true;

                    return;
                }

                // Saves go before loads, and each Update starts at most one operation. With two
                // saves and a load pending, the load starts only after both saves have completed.
                foreach (SaveObject saveObject in saveObjectList)
                {
                    if (saveObject.SaveRequested)
                    {
                        WriteSaveObject(saveObject);

                        return;
                    }
                }

                foreach (SaveObject saveObject in saveObjectList)
                {
                    if (saveObject.LoadRequested)
                    {
                        LoadSaveObject(saveObject);

                        return;
                    }
                }
            }
        }

        private void GetStorageDevice(IAsyncResult result)
        {
            storageDevice = StorageDevice.EndShowSelector(result);

            // A null or disconnected result counts as a failed selection.
            if ((storageDevice != null) && storageDevice.IsConnected)
            {
                deviceSelected = true;
                deviceSelectFailed = false;
                deviceDisconnected = false;
            }
            
            else
            {
                deviceSelected = false;
                deviceSelectFailed = true;
                
                // Every pending request is failed, so Update does not reopen the selector at once.
                // The caller must set the flags again to retry.
                foreach (SaveObject saveObject in saveObjectList)
                {
                    if (saveObject.SaveRequested)
                    {
                        saveObject.SaveRequested = false;
                        saveObject.SaveFailed = true;
                    }

                    if (saveObject.LoadRequested)
                    {
                        saveObject.LoadRequested = false;
                        saveObject.LoadFailed = true;
                    }
                }
            }

            // Cleared in both branches, so a later Update may show the selector again once the
            // selection is lost.
            showStorageDeviceRequested = false;
        }

        private void WriteSaveObject(SaveObject saveObject)
        {
            // Set before the asynchronous open, so an Update that runs before the callback cannot
            // start a second operation.
            isUsingContainer = true;
            accessedSaveObject = saveObject;

            storageDevice.BeginOpenContainer(containerName, new AsyncCallback(WriteSaveObjectToContainer), null);
        }

        private void WriteSaveObjectToContainer(IAsyncResult result)
        {
            try
            {
                using (StorageContainer container = storageDevice.EndOpenContainer(result))
                {
                    // Any existing file is deleted first, so the new file holds only the current
                    // bytes.
                    if (container.FileExists(accessedSaveObject.FileName))
                        container.DeleteFile(accessedSaveObject.FileName);

                    using (Stream stream = container.CreateFile(accessedSaveObject.FileName))
                    {
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            writer.Write(accessedSaveObject.ByteArray);
                        }
                    }
                }

                accessedSaveObject.SaveFailed = false;
            }
            // A removed device or a file that can't be written fails the save, as a failed
            // selection does.
            catch (Exception)
            {
                accessedSaveObject.SaveFailed = true;
            }

            // The request is cleared whether or not the write succeeded, and SaveFailed tells the
            // two cases apart.
            accessedSaveObject.SaveRequested = false;

            // Released last, so the next Update can serve the next pending request.
            isUsingContainer = false;
        }

        private void LoadSaveObject(SaveObject saveObject)
        {
            isUsingContainer = true;
            accessedSaveObject = saveObject;

            storageDevice.BeginOpenContainer(containerName, new AsyncCallback(LoadSaveObjectFromContainer), null);
        }

        /// <summary>
        /// A missing file leaves the object's data untouched but still counts as a successful load,
        /// because LoadFailed is cleared below. A read that throws, or data the object rejects by
        /// throwing, fails the load.
        /// </summary>
        private void LoadSaveObjectFromContainer(IAsyncResult result)
        {
            try
            {
                using (StorageContainer container = storageDevice.EndOpenContainer(result))
                {
                    if (container.FileExists(accessedSaveObject.FileName))
                    {
                        using (Stream stream = container.OpenFile(accessedSaveObject.FileName, FileMode.Open))
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                // Reads the whole stream in one call and hands every byte to the
                                // object.
                                accessedSaveObject.InitFromByteArray(reader.ReadBytes((int)reader.BaseStream.Length));
                            }
                        }
                    }
                }

                accessedSaveObject.LoadFailed = false;
            }
            catch (Exception)
            {
                accessedSaveObject.LoadFailed = true;
            }

            // Cleared on success and failure alike, so the object is not loaded again until the
            // caller asks.
            accessedSaveObject.LoadRequested = false;

            isUsingContainer = false;
        }
    }
}
