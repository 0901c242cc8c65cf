/*
 * Holds the plain data types a network communicator works with: connection settings, and event
 * arguments that report one finished or failed request. The settings carry the protocol, base
 * address, user credentials and a cap on concurrent requests. The event arguments carry the
 * request's URI, its result or exception, its request and operation type, and three nested
 * parameter objects for the download, upload and delete cases. Every property has a public getter
 * and an internal setter, so code outside this assembly can read these values but cannot change
 * them.
 */
using System;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using Common.DTO;
using Timer = System.Timers.Timer;

namespace Common.Net
{
    public class NetworkCommunicationSettings
    {
        public NetworkCommunicationProtocol Protocol { get; set; }
        public string BaseUri { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Unlike the other settings, the password cannot be read or set from outside this
        /// assembly, so outside callers can supply it only through the constructor.
        /// </summary>
        internal string Password { get; set; }
        public short MaxConcurrentRequests { get; set; }

        public NetworkCommunicationSettings(string password)
        {
            // Defaults to 1 unless the caller sets another value after construction.
            MaxConcurrentRequests = 1;
            Password = password;
        }
    }

    public class NetworkCommunicatorEventArgs : EventArgs
    {
        public Uri Uri { get; internal set; }
        public Exception Exception { get; internal set; }
        public Object Result { get; internal set; }
        public NetworkDownloadParameters DownloadParameters { get; internal set; }
        public NetworkUploadParameters UploadParameters { get; internal set; }
        public NetworkDeleteParameters DeleteParameters { get; internal set; }

        public RequestType RequestType { get; internal set; }
        public DUDOperation OperationType { get; internal set; }

        /// <summary>
        /// All three parameter objects are created here, so each is non-null when the event
        /// arguments are built, whatever the request type.
        /// </summary>
        public NetworkCommunicatorEventArgs()
        {
            DownloadParameters = new NetworkDownloadParameters();
            UploadParameters = new NetworkUploadParameters();
            DeleteParameters = new NetworkDeleteParameters();
        }

        public class NetworkDownloadParameters
        {
            public Action<float, byte[]> ProgressAction { get; internal set; }
            public String AssetName { get; internal set; }
            public String AppVersion { get; internal set; }
            public String Platform { get; internal set; }
            public StorageType StorageType { get; internal set; }
            public ListType ListType { get; internal set; }
            public PresetType PresetType { get; internal set; }
            public ObjectType ObjectType { get; internal set; }

            public NetworkDownloadParameters()
            {
                // The asset name starts as an empty string, while the upload file names below
                // start as null.
                AssetName = "";
                // Every enum filter starts as Unknown, which marks it as not yet set.
                StorageType = StorageType.Unknown;
                ListType = ListType.Unknown;
                ObjectType = ObjectType.Unknown;
                PresetType = PresetType.Unknown;
                ProgressAction = null; 
            }
        }

        public class NetworkUploadParameters
        {
            public Action<float, byte[]> ProgressAction { get; internal set; }
            public Object UploadObject { get; internal set; }
            public String LocalFileName { get; internal set; }
            public String RemoteFileName { get; internal set; }
            public StorageType StorageType { get; internal set; }
            public String OptionalArgs { get; internal set; }
            public String Method { get; internal set; }
            public ObjectType ObjectType { get; internal set; }

            public NetworkUploadParameters()
            {
                UploadObject = null;
                LocalFileName = null;
                RemoteFileName = null;
                OptionalArgs = null;
                StorageType = StorageType.Unknown;
                ObjectType = ObjectType.Unknown;
                // The upload method defaults to the HTTP verb POST.
                Method = "POST";
            }
        }

        public class NetworkDeleteParameters
        {
            public String RemoteFileName { get; internal set; }
            public StorageType StorageType { get; internal set; }
            public int id { get; internal set; }

            public NetworkDeleteParameters()
            {
                RemoteFileName = null;
                StorageType = StorageType.Unknown;
                // The id starts at 0, and the remote file name starts as null.
                id = 0;
            }
        }
    }
}
