using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Engine
{
    /// <summary>
    /// What the lobby offers, read from Bundles.bytes (JSON): the machines, the lobbies, the
    /// high-roller machines and the cross promotions.
    /// </summary>
    public class BundleConfig
    {
        private class Data
        {
            public int LobbyCardsVersion { get; set; }
            public List<BundleDescription> Bundles { get; set; } = new List<BundleDescription>();
            public List<LobbyConfig> Lobbies { get; set; } = new List<LobbyConfig>();
            public List<HighRollerConfig> HighRollerConfigs { get; set; } = new List<HighRollerConfig>();
            public List<CrossPromotion> CrossPromotions { get; set; } = new List<CrossPromotion>();
        }

        private readonly Data data;

        public BundleConfig(Stream stream)
        {
            data = JsonSerializer.Deserialize<Data>(stream);
        }

        public int LobbyCardsVersion
        {
            get
            {
                return data.LobbyCardsVersion;
            }
        }

        public List<BundleDescription> Bundles
        {
            get
            {
                return data.Bundles;
            }
        }

        public List<HighRollerConfig> HighRollerConfigs
        {
            get
            {
                return data.HighRollerConfigs;
            }
        }

        public BundleDescription GetBundle(string name)
        {
            return data.Bundles.Find(b => b.Name == name);
        }

        public LobbyConfig GetLobbyConfig(int lobby)
        {
            return data.Lobbies.Find(l => l.Lobby == lobby);
        }

        /// <summary>
        /// The first promotion for that placement and platform that the user has not clicked yet.
        /// </summary>
        public CrossPromotion GetCrossPromotion(User user, string placement, string platform)
        {
            return data.CrossPromotions.Find(p => p.Placement == placement && p.Platform == platform
                && !user.Resources.ContainsKey("CrossPromoClick_" + p.ID));
        }

        public void RegisterCrossPromoClick(User user, CrossPromotion promo)
        {
            user.GetResource("CrossPromoClick_" + promo.ID).Count += 1;
        }

        public void RegisterCrossPromoFirstView(User user, CrossPromotion promo)
        {
            Resource view = user.GetResource("CrossPromoView_" + promo.ID);
            if (view.Count == 0)
            {
                view.Count = 1;
            }
        }
    }

    /// <summary>
    /// A machine: where it stands in the lobby and how it is loaded, Local (in Resources) or
    /// Remote (a bundle on the content server).
    /// </summary>
    public class BundleDescription
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int Level { get; set; }
        public int Lobby { get; set; }
        public string LoadType { get; set; }
        public int Version { get; set; }
        public int PreloadLevel { get; set; }

        public string GetURL(string platformFolder, string versionFolder)
        {
            return PlatformConstants.S3_BASE + "/Content/" + versionFolder + platformFolder + Name + ".unity3d";
        }
    }

    public class HighRollerConfig
    {
        public string Id { get; set; }
        public double CreditAmount { get; set; }

        public string GetUnlockKey()
        {
            return "HighRollerUnlocked_" + Id;
        }
    }

    /// <summary>
    /// A lobby's background: a prefab in Resources, or a bundle on the content server when remote.
    /// </summary>
    public class LobbyConfig
    {
        public int Lobby { get; set; }
        public string Filename { get; set; }
        public bool IsRemote { get; set; }
        public int Version { get; set; }
        public bool ScaleBackground { get; set; }
    }

    public class CrossPromotion
    {
        private string imageURL;

        public string ID { get; set; }
        public string Placement { get; set; }
        public string Platform { get; set; }
        public string LinkURL { get; set; }

        /// <summary>
        /// An address without a scheme is a file on the content server.
        /// </summary>
        public string ImageURL
        {
            get
            {
                return imageURL.Contains("://") ? imageURL : PlatformConstants.S3_BASE + "/" + imageURL;
            }
            set
            {
                imageURL = value;
            }
        }
    }
}
