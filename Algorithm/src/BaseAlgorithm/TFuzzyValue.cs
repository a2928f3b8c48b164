/*
 * Computes fuzzy scores for scheduling criteria. TFuzzyValue stores one criterion's kind, its
 * function type and its last score. TFuzzyValueList holds one TFuzzyValue per criterion and routes
 * an input to the right one. The score itself comes from FuzzyParameter.CalculateFuzzyValue on the
 * first band that contains the input.
 */
using System.Collections.Generic;
using GenelAlgoritma;

namespace BaseAlgorithm
{
    public class TFuzzyValue
    {
        public TFuzzyFunctionType FuzzyFunctionType;
        public TFuzzyValueFor FuzzyValueFor;
        public double Value;

        public TFuzzyValue(TFuzzyFunctionType pFuzzyFunctionType, TFuzzyValueFor pFuzzyValueFor)
        {
            FuzzyFunctionType = pFuzzyFunctionType;
            FuzzyValueFor = pFuzzyValueFor;
            Value = 0;
        }

        /// <summary>
        /// Scans the bands in list order and uses the first whose Lower to Upper range holds the
        /// input, ends included, so on a shared boundary the earlier band wins. For example, with
        /// bands 0–10 and 10–20, input 10 is scored by the first. When no band matches, Value keeps
        /// its previous score, which is 0 after construction.
        /// </summary>
        public void CalculateFuzzyValue(List<FuzzyParameter> FuzzyParams, double Input)
        {
            double c=0;
            // Only the four listed kinds take the input; any other kind leaves c at 0, and no case
            // below sets Value.
            switch (FuzzyValueFor)
            {
                case TFuzzyValueFor.fvfLessThanPriority: 
                    c = Input; 
                    break;
                case TFuzzyValueFor.fvfLessThanSetupTime: 
                    c =Input; 
                    break;
                case TFuzzyValueFor.fvfGreaterThanTardiness: 
                    c = Input; 
                    break;
                case TFuzzyValueFor.fvfLessThanForRemainingHours: 
                    c = Input; 
                    break;
            }
            
            foreach (var item in FuzzyParams)
            {
                if(c>=item.Lower && c<=item.Upper)
                {
                    switch (FuzzyValueFor)
                    {
                        case TFuzzyValueFor.fvfLessThanPriority:
                            Value = item.CalculateFuzzyValue(FuzzyFunctionType, c);
                            break;
                        case TFuzzyValueFor.fvfLessThanSetupTime:
                            Value = item.CalculateFuzzyValue(FuzzyFunctionType, c);
                            break;
                        case TFuzzyValueFor.fvfGreaterThanTardiness:
                            Value = item.CalculateFuzzyValue(FuzzyFunctionType, c);
                            break;
                        case TFuzzyValueFor.fvfLessThanForRemainingHours:
                            Value = item.CalculateFuzzyValue(FuzzyFunctionType, c);
                            break;
                    }
                    return;
                }
            }
        }
    }

    public class TFuzzyValueList
    {
        public TFuzzyValue fvGreaterThanForMachine;
        public TFuzzyValue fvLessThanForSetuptime;
        public TFuzzyValue fvLessThanForTardiness;
        public TFuzzyValue fvGreaterThanForTardiness;
        public TFuzzyValue fvLessThanForRemainingHours;

        /// <summary>
        /// Each field is paired with a function type and a criterion kind. The fvfLessThanPriority
        /// kind is scored with fftGreaterThan through fvGreaterThanForMachine.
        /// </summary>
        public TFuzzyValueList()
        {
            fvGreaterThanForMachine = new TFuzzyValue(TFuzzyFunctionType.fftGreaterThan, TFuzzyValueFor.fvfLessThanPriority);
            fvLessThanForSetuptime = new TFuzzyValue(TFuzzyFunctionType.fftLessThan, TFuzzyValueFor.fvfLessThanSetupTime);
            fvGreaterThanForTardiness = new TFuzzyValue(TFuzzyFunctionType.fftGreaterThan, TFuzzyValueFor.fvfGreaterThanTardiness);
            fvLessThanForRemainingHours = new TFuzzyValue(TFuzzyFunctionType.fftLessThan, TFuzzyValueFor.fvfLessThanForRemainingHours);
        }

        /// <summary>
        /// Dispatches on fvf to the field built for that kind, whose Value then holds the result;
        /// kinds not listed are ignored.
        /// </summary>
        public void Calculate(List<FuzzyParameter> FuzzyParameters, TFuzzyValueFor fvf, double Input)
        {
            switch (fvf)
            {
                case TFuzzyValueFor.fvfLessThanPriority: 
                    this.fvGreaterThanForMachine.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;
                case TFuzzyValueFor.fvfLessThanSetupTime: this.fvLessThanForSetuptime.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;
                case TFuzzyValueFor.fvfGreaterThanTardiness: 
                    this.fvGreaterThanForTardiness.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;
                case TFuzzyValueFor.fvfLessThanForRemainingHours:
                    this.fvLessThanForRemainingHours.CalculateFuzzyValue(FuzzyParameters, Input);
                    break;
            }            
        }
    }
}
