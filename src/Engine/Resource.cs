using System.Collections.Generic;

namespace Engine
{
    public class Resource
    {
        public double Count { get; set; }

        public string Name { get; set; }
    }

    public static class ResourceEx
    {
        public static double SumResource(this List<Resource> resources, string name)
        {
            return default;
        }
    }
}
