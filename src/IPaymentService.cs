/*
 * Contract for buying products by identifier, with price texts and the resources each product
 * grants. TryInitialize starts setup and OnInitializeDone signals its end. The result listener is
 * optional and defaults to null.
 */
using System;
using System.Collections.Generic;
using Alsanor.Services.IAPServiceUnifier;

namespace DorlaRia
{
    public interface IPaymentService : IService
    {
        event Action OnInitializeDone;

        AuthState AuthState { get; }

        void BuyProductIdentifier(string productIdentifier, BuyHardCurrencyFlowTrackingData flowTrackingData, IPaymentResultListener resultListener = null);

        string PriceTextForProductIdentifier(string productIdentifier);

        string NonDiscountedPriceText(string productIdentifier, int discount);

        List<Resource> ResourcesForProductIdentifier(string productIdentifier);

        void TryInitialize();
    }
}
