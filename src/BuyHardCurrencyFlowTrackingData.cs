/*
 * Carries one purchase-flow tracking session: a 32-hex-digit id fixed at construction, the flow
 * name, and a step counter. IncrementStepIndex advances the counter and
 * AddParametersToTrackingCall writes all three into tracking payloads.
 */
using System.Collections.Generic;
using System;

public class BuyHardCurrencyFlowTrackingData {

    public readonly string uuid;
    public readonly string flow;
    public readonly int coinsRequired;

    private int _stepIndex;
    public BuyHardCurrencyFlowTrackingData(string flow) {
        

        this.uuid = Guid.NewGuid().ToString("N");
        this.flow = flow;

    }

    public void IncrementStepIndex() {
        ++_stepIndex;
    }

    /// <summary>
    /// Overwrites any existing entries under these keys in the caller's dictionary.
    /// </summary>
    public void AddParametersToTrackingCall(Dictionary<string, object> data) {
        data["uuid"] = uuid;
        data["flow"] = flow;
        data["step_index"] = _stepIndex;
    }

    public override string ToString() {
        return string.Format("[BuyHardCurrencyFlowTrackingData] flow:{0}, coinsRequired:{1}", flow, coinsRequired);
    }
}
