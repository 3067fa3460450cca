using System;

namespace DorlaRia
{
    /// <summary>
    /// Data that DataStore stamps with the UTC time when it is written.
    /// </summary>
    public interface ITimeStampable
    {
        void SetTimeStamp(DateTime time);
    }
}
