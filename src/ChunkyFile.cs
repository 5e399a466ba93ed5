/*
 * Reads and writes slices of a file by chunk index or byte offset. ReadChunk returns the bytes
 * together with the offset they came from, and WriteChunk takes such an offset to put bytes back
 * at the same position. Bad arguments are logged and answered with (null, -1) from ReadChunk or
 * false from WriteChunk.
 */
using System.IO;
using System.Threading.Tasks;

namespace AutoUpdater
{
    public class ChunkyFile
    {
        public static async Task<(byte[], long)> ReadChunk(string filepath, int index, int chunkSize)
        {
            if (!File.Exists(filepath))
            {
                Logger.Error(Messages.InvalidArgument("filepath", Messages.FileNotFound(filepath)));
                return (null, -1);
            }

            if (index < 0)
            {
                Logger.Error(Messages.InvalidArgument("index", Messages.IndexOutOfRange("index", index)));
                return (null, -1);
            }

            if (chunkSize <= 0)
            {
                Logger.Error(Messages.InvalidArgument("chunkSize", "Chunk size cannot be " + chunkSize));
                return (null, -1);
            }

            byte[] data = new byte[chunkSize];
            var fileSize = new FileInfo(filepath).Length;
            // Example: a 2500-byte file with chunkSize 1000 gives lastChunkSize 500 and
            // totalChunks 3, so index 2 reads the final 500 bytes at offset 2000; a 3000-byte file
            // gives lastChunkSize 0 and totalChunks 4, so index 3 returns an empty array at offset
            // 3000.
            var lastChunkSize = (int) (fileSize % chunkSize);
            var totalChunks = ((fileSize - lastChunkSize) / chunkSize) + 1; // +1 for last chunk of bytes.
            bool isLast = index == totalChunks - 1;
            long offset = (long) index * chunkSize;

            using (var inputStream = File.OpenRead(filepath))
            {
                inputStream.Position = offset;
                if (!isLast)
                {
                    await inputStream.ReadAsync(data, 0, chunkSize);
                }
                else
                {
                    // The final chunk gets its own smaller array, so the caller receives only the
                    // real remaining bytes and not zero padding.
                    data = new byte[lastChunkSize];
                    await inputStream.ReadAsync(data, 0, lastChunkSize);
                }
            }

            return (data, offset);
        }

        public static async Task<bool> WriteChunk(string filepath, byte[] data, long byteOffset)
        {
            Logger.Assert(File.Exists(filepath), Messages.InvalidArgument("filepath", Messages.FileNotFound(filepath)));
            Logger.Assert(data != null, Messages.InvalidArgument("data", Messages.NullReference("data")));
            Logger.Assert(byteOffset >= 0, Messages.InvalidArgument("byteOffset", Messages.IndexOutOfRange("byteOffset", byteOffset)));
            // The asserts above only log, so this check is what actually stops the write.
            if (data == null || !File.Exists(filepath) || byteOffset < 0)
            {
                return false;
            }

            // OpenWrite does not truncate, so bytes outside the written range keep their old
            // values, and writing past the end grows the file.
            using (var streamer = File.OpenWrite(filepath))
            {
                streamer.Position = byteOffset;
                await streamer.WriteAsync(data, 0, data.Length);
            }

            return true;
        }
    }
}
