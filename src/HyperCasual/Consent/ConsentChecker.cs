/*
 * Base consent checker whose virtual defaults describe a network needing no consent: no indicator,
 * already decided, no-op Init and Reset, and placeholder strings from the two getters. Subclasses
 * override these per ad network.
 */
using System;
using UnityEngine;

namespace HyperCasual.Consent
{
    public class ConsentChecker
    {
        public virtual bool ShouldShowIndicator()
        {
            return false;
        }

        public virtual bool IsDecided()
        {
            return true;
        }
        public virtual void Init(Action<bool> finished)
        {
        }
        public virtual void Reset()
        {
        }
        public virtual string GetSensitivity()
        {
            return "abstract";
        }
        public virtual string GetConsent()
        {
            return "abstract";
        }
    }
}
