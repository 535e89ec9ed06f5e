/*
 * Base for anything stored as one file. A subclass turns its data into a byte array and back
 * again. A manager reads and clears the request flags and sets the failure flags. The file name is
 * fixed at construction, and fileSize is protected, so only a subclass can set what FileSize
 * reports.
 */
namespace SaveDataLib
{
    public abstract class SaveObject
    {
       private bool saveRequested;
       public bool SaveRequested
       {
           get { return saveRequested; }
           set { saveRequested = value; }
       }

       private bool loadRequested;
       public bool LoadRequested
       {
           get { return loadRequested; }
           set { loadRequested = value; }
       }

       private bool saveFailed;
       public bool SaveFailed
       {
           get { return saveFailed; }
           set { saveFailed = value; }
       }

       private bool loadFailed;
       public bool LoadFailed
       {
           get { return loadFailed; }
           set { loadFailed = value; }
       }

       private readonly string fileName;
       public string FileName
       {
            get { return fileName; }
       }

       protected int fileSize;
       public int FileSize
       {
           get { return fileSize; }
       }

       /// <summary>
       /// Receives the whole file's bytes on a load. Throwing here makes the manager mark the load
       /// failed.
       /// </summary>
       public abstract void InitFromByteArray(byte[] byteArray);
       public abstract byte[] ByteArray
       {
            get;
       }

       public SaveObject(string fileName)
       {
            this.fileName = fileName;
       }
    }
}
