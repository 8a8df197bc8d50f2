using System.IO;

namespace Quest.Shared.IO
{
    public static class StreamHelper
    {
        /// <summary>
        /// Writes the bytes at the stream's position and returns the stream.
        /// </summary>
        public static Stream ArrayToStreamAppend(byte[] bytes, Stream stream)
        {
            stream.Write(bytes, 0, bytes.Length);
            return stream;
        }
    }
}
