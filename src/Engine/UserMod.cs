using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Engine
{
    /// <summary>
    /// A change to one user's resources put on the content server, run once per version.
    /// </summary>
    public class UserMod
    {
        private class Data
        {
            public int Version { get; set; }
            public string Message { get; set; }
            public List<Resource> Resources { get; set; } = new List<Resource>();
        }

        private readonly Data data;

        public UserMod(Stream stream)
        {
            data = JsonSerializer.Deserialize<Data>(stream);
        }

        public int Version
        {
            get
            {
                return data.Version;
            }
        }

        public string Message
        {
            get
            {
                return data.Message;
            }
        }

        /// <summary>
        /// Adds the mod's resources to the user unless this version already ran for them.
        /// </summary>
        public bool TryExecuteMod(User user)
        {
            Resource done = user.GetResource("UserModVersion");
            if (done.Count >= data.Version)
            {
                return false;
            }
            foreach (Resource resource in data.Resources)
            {
                user.GetResource(resource.Name).Count += resource.Count;
            }
            done.Count = data.Version;
            return true;
        }
    }
}
