using System;

namespace PribeVio.MapDecoder
{
    public static class Color
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// A random opaque colour, dark enough to read on a white background.
        /// </summary>
        public static System.Drawing.Color GetRandomColor()
        {
            return System.Drawing.Color.FromArgb(random.Next(200), random.Next(200), random.Next(200));
        }
    }
}
