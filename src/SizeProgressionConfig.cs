/*
 * Turns a base size weight table into a per-step table by applying a curve over progress. Each
 * ISizeEquation computes percent = step / totalSteps, derives one factor from a curve over that
 * percent, and writes a new IndexedWeights. This is float division, so a totalSteps of 0 gives
 * infinity or NaN. Most equations multiply only indices at or above MinSize that have a positive
 * weight, and copy the rest. Cos, Sin and JitteredCos instead touch indices 3 to 10.
 * ConstantEquation hands back its input unchanged.
 */
using System;
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
    public enum SizeEquationType
    {
        Constant,
        JitteredCos,
        SinEvery10,
        Expo20Minus,
        Expo80Plus,
        Bell25,
        Bell75,
        SinJitt15_80,
        CosJitt30_85,
        Sin,
        Cos
    }

    public class BaseEquation
    {
        protected float Amplitude;
        /// <summary>
        /// Index threshold: smaller size indices and zero weights are copied as is.
        /// </summary>
        protected int MinSize = 3;
        /// <summary>
        /// Most curves below run up to about 100, so this brings their factor to roughly 0 to 1
        /// times Amplitude.
        /// </summary>
        protected float PercentMultiplier = .01f;

        public BaseEquation(float amplitude)
        {
            this.Amplitude = amplitude;
        }
     }

    public class Bell25Equation : BaseEquation, ISizeEquation
    {
        public Bell25Equation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float) step / totalSteps;
            
            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            // x runs 0 to 40. e = (35-x)^8 · x^3 · 1e-12 / 1.5 · 0.01 · Amplitude peaks near x =
            // 9.5 (about 24%). At 25%, x = 10 gives about 1.02 · Amplitude; at step 0 it is 0,
            // wiping sizes from MinSize up.
            float _x = percent * 40;
            float _base = 35;
            float a =Mathf.Pow(_base - _x, 8);
            float b= Mathf.Pow(_x, 3);
            float c = 1E-12f;
            float d = 1.5f;
            float e = a * b * c / d * this.PercentMultiplier * this.Amplitude;

            
            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {
                    weights.SetWeightByIndex(i, sizeWeight * e);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }

            return weights;
        }
    }



    public class Bell75Equation : BaseEquation, ISizeEquation
    {
        public Bell75Equation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;

            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            float _x = percent * 40;
            float _base = 35;
            // Clamping at 0 zeroes the factor from 87.5% on. e = (35-x) · x^8 · 3e-11 · 0.01 ·
            // Amplitude peaks near x = 31 (about 78%); at 75%, x = 30 gives about 0.98 ·
            // Amplitude.
            float a = Mathf.Max(0f, _base - _x);
            float b = Mathf.Pow(_x, 8);
            float c = 3E-11f;
            float d = a * b * c;
            float e = d * this.PercentMultiplier * this.Amplitude;

            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {
                    weights.SetWeightByIndex(i, sizeWeight * e);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }


            return weights;
        }
    }

    public class ConstantEquation : BaseEquation, ISizeEquation
    {
        public ConstantEquation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            // Returns the same instance, not a copy, so changes to the result change the base
            // weights; amplitude, step and totalSteps are ignored.
            return baseWeights;
        }
    }

    public class CosEquation : BaseEquation, ISizeEquation
    {
        /// <summary>
        /// Inclusive index range this equation scales; indices outside it are copied.
        /// </summary>
        private int _minRange = 3;
        private int _maxRange = 10;

        public CosEquation(float amplitude) : base(amplitude)
        {
        }

        float two_pi = 6.283f;

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;
            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);
            // Maps cosine onto 0 to 1: 1 at 0% and 100%, 0 at 50%; two_pi is 2π to three decimals.
            var cosValue = (float)(Math.Cos(percent * this.two_pi) + 1) / 2;
            var tabbedCos = (this.Amplitude * cosValue);
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                if (i >= this._minRange && i <= this._maxRange)
                {
                    weights.SetWeightByIndex(i, baseWeights.WeightByIndex[i] * tabbedCos);
                }
                else
                {
                    weights.SetWeightByIndex(i, baseWeights.WeightByIndex[i]);                    
                }
            }
            return weights;
        }
    }

    public class CosJitt30_85Equation : BaseEquation, ISizeEquation
    {
        public CosJitt30_85Equation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;

            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            var _x = percent * 40f;
            // _x / 40 is percent again, so this slow wave is (cos(11 · percent + 3) + 1) · 50, in
            // 0 to 100.
            var _base_1 = (Mathf.Cos(11 * (_x / 40) + 3) + 1) * 50;
            // A faster ripple in 0 to 20: 3 · _x is 120 · percent radians.
            var _base_2 = (Mathf.Cos(3 * _x + 3) + 1) * 10;
            // The factor ranges 0 to 1.2 · Amplitude; at step 0, cos(3) ≈ -0.99 gives about 0.5 +
            // 0.1, so about 0.006 · Amplitude.
            var _base_total = (_base_1 + _base_2) * this.PercentMultiplier * this.Amplitude;

            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {
                    weights.SetWeightByIndex(i, sizeWeight * _base_total);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }

            return weights;  
        }
    }

    public class Expo20MinusEquation : BaseEquation, ISizeEquation
    {
        public Expo20MinusEquation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;

            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            float _xTotal = 40;
            float _x = percent * _xTotal;
            // (40 - x)^10 falls steeply: the factor is about 1.26 · Amplitude at 0%, about 0.135 ·
            // Amplitude at 20% (x = 8), and 0 at 100%.
            float _a = Mathf.Pow(_xTotal - _x, 10);
            float _b = 1E-14f;
            float _c = 1.2f;
            float _d = _a * _b * _c;
            float _e = _d * this.PercentMultiplier * this.Amplitude;

            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {
                    weights.SetWeightByIndex(i, sizeWeight * _e);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }

            return weights;

        }
    }

    public class Expo80PlusEquation : BaseEquation, ISizeEquation
    {
        public Expo80PlusEquation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;

            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            float _xTotal = 40;
            float _x = percent * _xTotal;
            // Mirrors Expo20Minus without the 1.2: the factor is 0 at 0%, about 0.11 · Amplitude
            // at 80% (x = 32), and about 1.05 · Amplitude at 100%.
            float _a = Mathf.Pow(_x, 10);
            float _b = 1E-14f;
            float _d = _a * _b;
            float _e = _d * this.PercentMultiplier * this.Amplitude;

            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {
                    weights.SetWeightByIndex(i, sizeWeight * _e);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }

            return weights;

        }
    }

    public class JitteredCosEquation : BaseEquation, ISizeEquation
    {
        private int _minRange = 3;
        private int _maxRange = 10;
        private int _phase = 12;
        private int _phaseJitter = 3;
        private int _ofset = 3;
        private int _multiplier = 15;
        private int _multiplierJitter = 5;

        public JitteredCosEquation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);
            
            var logStr = "----------------JitteredCos---------------\n";
            // Unlike the other equations, this adds to the base weight instead of scaling it, so
            // indices 3 to 10 can become positive even from a base weight of 0.
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                if (i >= this._minRange && i <= this._maxRange)
                {
                    weights.SetWeightByIndex(i, this.CalculateSingleWeight(baseWeights.WeightByIndex[i], step, totalSteps));
                    logStr += i + ": " + weights.GetWeightByIndex(i) + "\n";
                }
                else
                {
                    weights.SetWeightByIndex(i, baseWeights.WeightByIndex[i]);  

                }  
            }
            // Logs the computed weights on every call.
            JPDebug.LogInfo(logStr);
            return weights;
        }

        private float CalculateSingleWeight(float weight, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;
            // Jitter uses the raw step, not percent, so it ripples per step in 0 to 10 whatever
            // totalSteps is.
            var jitter = (Mathf.Cos(this._phaseJitter * step + this._ofset) + 1) * this._multiplierJitter;
            var cosResult = (Mathf.Cos(this._phase * percent + this._ofset) + 1) * this._multiplier;
            // Example: step 0, weight 2, Amplitude 1: cos(3) ≈ -0.99 gives cosResult ≈ 0.15 and
            // jitter ≈ 0.05, so the result is 2.2.
            return this.Amplitude * (weight + cosResult + jitter);
        }
    }

    public class SinEquation : BaseEquation, ISizeEquation
    {
        private int _minRange = 3;
        private int _maxRange = 10;

        public SinEquation(float amplitude) : base(amplitude)
        {
        }

        float two_pi = 6.283f;

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;
            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);
            // Sine mapped onto 0 to 1: 0.5 at 0%, 1 at 25%, 0 at 75%.
            var sinValue = (float)(Math.Sin(percent * this.two_pi) + 1) / 2;
            var tabbedSin = (this.Amplitude * sinValue);
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                if (i >= this._minRange && i <= this._maxRange)
                {
                    weights.SetWeightByIndex(i, baseWeights.WeightByIndex[i] * tabbedSin);
                }
                else
                {
                    weights.SetWeightByIndex(i, baseWeights.WeightByIndex[i]);
                }
            }
            return weights;
        }
    }

    public class SinEvery10Equation : BaseEquation, ISizeEquation
    {
        public SinEvery10Equation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;
            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            var _x = (percent) * 40;
            // 5 · _x is 200 · percent radians, so the 0 to 100 wave repeats about every 3.1% of
            // progress; the factor is 0.5 · Amplitude at 0%.
            var _xbase = 50 + Mathf.Sin(_x * 5) * 50;
            var _xtotal = (_xbase) * this.PercentMultiplier * this.Amplitude;

            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {
                    weights.SetWeightByIndex(i, sizeWeight * _xtotal);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }

            return weights;
        }
    }

    public class SinJitt15_80Equation : BaseEquation, ISizeEquation
    {
        public SinJitt15_80Equation(float amplitude) : base(amplitude)
        {
        }

        public IndexedWeights CalculateWeights(IndexedWeights baseWeights, int step, int totalSteps)
        {
            var percent = (float)step / totalSteps;

            var weights = new IndexedWeights(baseWeights.WeightByIndex.Length);

            var _x = percent * 40;
            // A slow wave 50 + 50 · sin(10 · percent) in 0 to 100, plus the same 0 to 20 ripple as
            // CosJitt30_85; at 0% the factor is about 0.5 · Amplitude.
            var _base_1 = 50 + Mathf.Sin(_x / 4) * 50;
            var _base_2 = (Mathf.Cos(3 * _x + 3) + 1) * 10;
            var _base_total = (_base_1 + _base_2) * this.PercentMultiplier * this.Amplitude;

            float sizeWeight = 0;
            for (int i = 0; i < baseWeights.WeightByIndex.Length; i++)
            {
                sizeWeight = baseWeights.WeightByIndex[i];

                if (i >= this.MinSize && sizeWeight > 0)
                {

                    weights.SetWeightByIndex(i, sizeWeight * _base_total);
                }
                else
                {
                    weights.SetWeightByIndex(i, sizeWeight);
                }
            }

            return weights;
        }
    }
}
