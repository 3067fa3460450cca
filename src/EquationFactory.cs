/*
 * Maps a SizeEquationType to a new size equation built with the given amplitude.
 */
namespace DorlaRia
{
	public class EquationFactory
	{
        /// <summary>
        /// Any type without a case here, including Constant, JitteredCos, Sin and Cos, gets a
        /// ConstantEquation, which returns the base weights unchanged and ignores amplitude.
        /// </summary>
        public static ISizeEquation CreateEquationForType(SizeEquationType type, float amplitude)
        {
            switch (type)
            {
                case SizeEquationType.Bell25:
                    return new Bell25Equation(amplitude);
                case SizeEquationType.Bell75:
                    return new Bell75Equation(amplitude);
                case SizeEquationType.CosJitt30_85:
                    return new CosJitt30_85Equation(amplitude);
                case SizeEquationType.SinJitt15_80:
                    return new SinJitt15_80Equation(amplitude);
                case SizeEquationType.Expo20Minus:
                    return new Expo20MinusEquation(amplitude);
                case SizeEquationType.Expo80Plus:
                    return new Expo80PlusEquation(amplitude);
                case SizeEquationType.SinEvery10:
                    return new SinEvery10Equation(amplitude);
                default:
                    return new ConstantEquation(amplitude);
            }
        }
	}
}
