/*
 * Wraps one path string, which subclasses may set through the protected members.
 */
namespace Rennelor.Tools
{
    public class FilePath
    {
        public FilePath(string path)
        {
            Path = path;
        }

        protected FilePath()
        {
        }

        public string Path { get; protected set; }
    }
}
