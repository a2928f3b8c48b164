/*
 * Holds one fuzzy band, a value range from Lower to Upper with the membership levels AlfaLower,
 * AlfaUpper and Alfa, and maps an input onto it by straight-line interpolation.
 */
using GenelAlgoritma;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    /// <summary>FuzzyParameter ve FuzzyValue aynı namespacede aynı sınıf adı kullanılamadığı icin değiştirildi</summary>
    public class FuzzyParameter
    {
        public double Alfa;
        public double AlfaLower;
        public double AlfaUpper;
        public double Lower;
        public double Upper;

        public FuzzyParameter(
            double pAlfa,
            double pAlfaLower,
            double pAlfaUpper,
            double pLower,
            double pUpper
            )
        {
            Alfa = pAlfa;
            AlfaLower = pAlfaLower;
            AlfaUpper = pAlfaUpper;
            Lower = pLower;
            Upper = pUpper;
        }

        /// <summary>
        /// For fftLessThan, Lower maps to AlfaUpper and Upper maps to AlfaLower; for fftGreaterThan
        /// it is the other way round. With Lower 0, Upper 10, AlfaLower 0.2, AlfaUpper 1 and Value
        /// 4, fftLessThan gives 0.68 and fftGreaterThan gives 0.52. Inputs outside the range are
        /// not clamped, and any other function type returns 0.
        /// </summary>
        public double CalculateFuzzyValue(TFuzzyFunctionType FunctionType, double Value)
        {
            double Result = 0;
            switch (FunctionType)
            {
                case TFuzzyFunctionType.fftLessThan:
                    // Equal bounds would divide by zero, so Alfa is returned instead.
                    if (Upper != Lower)
                    {
                        Result = AlfaLower + ((AlfaUpper - AlfaLower) * ((Upper - Value) / (Upper - Lower)));
                    }
                    else
                    {
                        Result = Alfa;
                    }
                    break;
                case 
                    TFuzzyFunctionType.fftGreaterThan:
                    if (Upper != Lower)
                    {
                        Result = AlfaLower + ((AlfaUpper - AlfaLower) * ((Value - Lower) / (Upper - Lower)));
                    }
                    else
                    {
                        Result = Alfa;
                    }
                    break;
            }//switch
            return Result;
        }
    }
}
