using System.Collections.Generic;
using System.IO;

namespace Engine
{
    public class BundleConfig
    {
        public BundleConfig(Stream stream)
        {
        }

        public BundleDescription GetBundle(string name)
        {
            return default;
        }

        public CrossPromotion GetCrossPromotion(User user, string name, string name2)
        {
            return default;
        }

        public int LobbyCardsVersion { get; set; }

        public List<BundleDescription> Bundles { get; set; }

        public List<HighRollerConfig> HighRollerConfigs { get; set; }

        public LobbyConfig GetLobbyConfig(int count)
        {
            return default;
        }

        public void RegisterCrossPromoClick(User user, CrossPromotion crossPromotion)
        {
        }

        public void RegisterCrossPromoFirstView(User user, CrossPromotion crossPromotion)
        {
        }
    }

    public class BundleDescription
    {
        public int Level { get; set; }

        public int Lobby { get; set; }

        public int PreloadLevel { get; set; }

        public int Version { get; set; }

        public string Description { get; set; }

        public string GetURL(string name, string name2)
        {
            return default;
        }

        public string LoadType { get; set; }

        public string Name { get; set; }
    }

    public class HighRollerConfig
    {
        public double CreditAmount { get; set; }

        public string GetUnlockKey()
        {
            return default;
        }

        public string Id { get; set; }
    }

    public class LobbyConfig
    {
        public bool IsRemote { get; set; }

        public bool ScaleBackground { get; set; }

        public string Filename { get; set; }
    }

    public class CrossPromotion
    {
        public string ID { get; set; }

        public string ImageURL { get; set; }

        public string LinkURL { get; set; }

        public string Placement { get; set; }
    }
}
