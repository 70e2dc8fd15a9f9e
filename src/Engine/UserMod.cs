using System.IO;

namespace Engine
{
    public class UserMod
    {
        public bool TryExecuteMod(User user)
        {
            return default;
        }

        public int Version { get; set; }

        public string Message { get; set; }

        public UserMod(Stream stream)
        {
        }
    }
}
