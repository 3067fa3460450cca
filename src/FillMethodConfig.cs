/*
 * Serializable settings for a fill method: its type, fill bounds, batch size and rate.
 */
using System;
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
    [Serializable]
    public class FillMethodConfig
    {
        public FillMethodType Type;
        public int FillMin;
        public int FillMax;
        public int BatchSize;
        public float Rate;

        public FillMethodConfig()
        {
        }
    }
}
