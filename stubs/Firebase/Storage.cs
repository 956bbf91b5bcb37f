// Stand-in for Firebase.Storage (Firebase Unity SDK): files kept under <cloudFolder>/storage/, written for this game's scripts.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public sealed class FirebaseStorage
    {
        static readonly FirebaseStorage instance = new FirebaseStorage();
        public static FirebaseStorage DefaultInstance { get { return instance; } }

        public StorageReference RootReference { get { return new StorageReference(new string[0]); } }
    }

    public class StorageMetadata
    {
        public string Path { get; internal set; }
        public string Name { get; internal set; }
        public long SizeBytes { get; internal set; }
    }

    public class StorageException : Exception
    {
        public const int ErrorObjectNotFound = -13010;
        public const int ErrorDownloadSizeExceeded = -13011;

        internal StorageException(int errorCode, int httpResultCode, string message) : base(message)
        {
            ErrorCode = errorCode;
            HttpResultCode = httpResultCode;
        }

        public int ErrorCode { get; private set; }
        public int HttpResultCode { get; private set; }
    }

    public class StorageReference
    {
        readonly string[] parts;

        internal StorageReference(string[] parts) { this.parts = parts; }

        string location { get { return "/" + string.Join("/", parts); } }

        string file
        {
            get { return System.IO.Path.Combine(FirebaseApp.folder(new[] { "storage" }.Concat(parts.Take(parts.Length - 1)).ToArray()), parts.Last()); }
        }

        public StorageReference Child(string pathString)
        {
            return new StorageReference(parts.Concat(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        public Task<StorageMetadata> PutBytesAsync(byte[] bytes)
        {
            return FirebaseApp.run(() =>
            {
                FirebaseApp.writeAll(file, bytes);
                // Only the path, name and size are filled in. Other metadata that Firebase
                // returns, such as the content type, is absent here.
                return new StorageMetadata { Path = location, Name = parts.Last(), SizeBytes = bytes.Length };
            });
        }

        // A missing object, or one larger than the limit, fails the task as Firebase does.
        public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
        {
            return FirebaseApp.run(() =>
            {
                if (parts.Length == 0 || !File.Exists(file))
                    throw new StorageException(StorageException.ErrorObjectNotFound, 404, "Object does not exist at location " + location + ".");
                byte[] bytes = File.ReadAllBytes(file);
                if (bytes.Length > maxDownloadSizeBytes)
                    throw new StorageException(StorageException.ErrorDownloadSizeExceeded, 0, "The download of " + location + " exceeded " + maxDownloadSizeBytes + " bytes.");
                return bytes;
            });
        }
    }
}
