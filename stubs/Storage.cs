// Stand-in for the Xbox storage device selector (Microsoft.Xna.Framework.Storage), which MonoGame
// does not have. The selector completes at once with this machine's disk; the save file itself
// goes through .NET's isolated storage.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        DriveInfo m_drive = new DriveInfo(Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create)));

        public bool IsConnected
        {
            get { return m_drive.IsReady; }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            TaskCompletionSource<StorageDevice> selection = new TaskCompletionSource<StorageDevice>(state);
            selection.SetResult(new StorageDevice());
            callback?.Invoke(selection.Task);
            return selection.Task;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
