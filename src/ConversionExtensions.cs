/*
 * Extension methods turn int, uint, float and long values into decimal units by dividing by 1,
 * 1,000, 1,000,000 or 1,000,000,000. Each overload gets a divider from GetDivider and returns the
 * value unchanged, as a float, when the divider is zero.
 */
namespace AutoUpdater
{
    public static class ConversionExtensions
    {
        public enum Unit
        {
            Default = 0,
            Standard = 1,
            Kilo = 2,
            Mega = 3,
            Giga = 4,
        }

        private static int GetDivider(Unit unit)
        {
            switch (unit)
            {
                case Unit.Standard:
                    return 1;
                case Unit.Kilo:
                    return 1000;
                case Unit.Mega:
                    return 1000000;
                case Unit.Giga:
                    return 1000000000;
                default:
                    // Default and any undefined enum value map to 0, which the overloads read as
                    // no conversion rather than dividing by it.
                    return (int) Unit.Default;
            }
        }

        public static float ToUnit(this int value, Unit unit)
        {
            int unitDivider = GetDivider(unit);
            // Example: 2500000.ToUnit(Unit.Mega) gives 2.5f, and with Unit.Default it gives
            // 2500000f; large values lose precision once stored as float.
            return unitDivider == (int) Unit.Default ? value : (float) value / unitDivider;
        }
        
        public static float ToUnit(this uint value, Unit unit)
        {
            int unitDivider = GetDivider(unit);
            return unitDivider == (int) Unit.Default ? value : (float) value / unitDivider; 
        }
        
        public static float ToUnit(this float value, Unit unit)
        {
            int unitDivider = GetDivider(unit);
            return unitDivider == (int) Unit.Default ? value : value / unitDivider; 
        }
        
        public static float ToUnit(this long value, Unit unit)
        {
            int unitDivider = GetDivider(unit);
            return unitDivider == (int) Unit.Default ? value : (float) value / unitDivider; 
        }
    }
}
