using System;
using System.IO;

namespace Quest.Shared.IO
{
    public static class PathHelper
    {
        /// <summary>
        /// Deletes a file; a file that can't be deleted is left where it is.
        /// </summary>
        public static void SafetyDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
