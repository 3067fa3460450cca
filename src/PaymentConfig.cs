using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Remote config "paymentconfig": what each store product gives.
    /// </summary>
    public class PaymentConfig
    {
        public Dictionary<string, List<Resource>> ResourcesByProductIdentifier = new Dictionary<string, List<Resource>>();
    }
}
