/*
 * Holds a named count that raises Changed with the old and new values whenever a set alters it,
 * and sums the counts of all entries with a given name in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class Resource
    {
        private double count;

        /// <summary>
        /// Raised with the old and new count whenever the count changes.
        /// </summary>
        public event Action<double, double> Changed;

        public string Name { get; set; }

        public double Count
        {
            get
            {
                return count;
            }
            set
            {
                double old = count;
                count = value;
                // Setting the same value raises nothing, and count is stored before the handlers
                // run, so a handler that reads Count sees the new value.
                if (old != value && Changed != null)
                {
                    Changed(old, value);
                }
            }
        }
    }

    public static class ResourceEx
    {
        public static double SumResource(this List<Resource> resources, string name)
        {
            // An empty list or no match sums to 0.
            return resources.Where(r => r.Name == name).Sum(r => r.Count);
        }
    }
}
