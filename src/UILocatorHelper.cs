using System;
using System.Collections;
using System.Collections.Generic;
// Needed for RectTransform
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Maps from types to transforms.
    /// Used when you have an element that an animation needs to target
    /// but lives in the UI structure, not in the world structure.
    /// 
    /// You can register a transform w/ an infrastructure event, and later
    /// query for it from an animation element.
    /// </summary>
    public class UILocatorHelper<T>
    {
        /// <summary>
        /// Keeps a stack per key, so the newest registration is returned. Unregistering exposes the
        /// previous one.
        /// </summary>
        private readonly Dictionary<T, Stack<RectTransform>> _uiLocationMap =
            new Dictionary<T, Stack<RectTransform>>();

        public UILocatorHelper() {}

        public void TryRegister(T type, RectTransform transform)
        {
            if(!_uiLocationMap.ContainsKey(type))
                _uiLocationMap.Add(type, new Stack<RectTransform>());
            _uiLocationMap[type].Push(transform);
        }

        /// <summary>
        /// Pops the newest transform no matter which one the caller registered, so register and
        /// unregister calls must pair in LIFO order. A key is removed once its stack empties, so a
        /// present key always has a transform to Peek.
        /// </summary>
        public void TryUnregister(T type)
        {
            if(_uiLocationMap.ContainsKey(type))
            {
                _uiLocationMap[type].Pop();
                if(_uiLocationMap[type].Count < 1)
                    _uiLocationMap.Remove(type);
            }
        }

        public Option<RectTransform> TryGetTransform(T type)
        {
            if(_uiLocationMap.ContainsKey(type))
                return Option.Create(_uiLocationMap[type].Peek());
            else
                return Option.None;
        }

        /// <summary>
        /// Checks every stacked transform, newest first. It returns the first whose UIRegistering
        /// param equals the objective under ==.
        /// </summary>
        public Option<RectTransform> TryGetTransform(T type, IObjective objective)
        {
            if(_uiLocationMap.ContainsKey(type))
            {
                var objTransList = new List<RectTransform>(_uiLocationMap[type]);
                foreach(RectTransform objTrans in objTransList)
                {
                    UIRegistering uiRegister = objTrans.GetComponent<UIRegistering>();
                    if(uiRegister != null && uiRegister.param == objective)
                        return Option.Create(objTrans);
                }
            }
            return Option.None;
        }

    }
}
