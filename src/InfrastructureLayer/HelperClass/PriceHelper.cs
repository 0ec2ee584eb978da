using System;

namespace InfrastructureLayer.HelperClass
{
    public class PriceHelper
    {
        // Rounds to the nearest multiple of step: 10,449,321 with 1000 gives 10,449,000.
        public static double RoundTooman(double value, int step)
        {
            return Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
        }
    }
}
