/*
 * Checks library helpers on their own, without playing a level. The areas covered are encrypted
 * prefs, conditions over the time since the app opened, and the filters that decide which
 * analytics events an adapter takes.
 */
using System;
using HyperCasual;
using HyperCasual.Analytics;
using HyperCasual.Analytics.Adapters;
using HyperCasual.Calculator;
using HyperCasual.Conditions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HyperCasualTests : EngineTest
    {
        [Serializable]
        public class Saved { public int id; public string name; }

        [Fact]
        public void EncryptedPrefsRoundTripAndHideTheValue()
        {
            IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", 42);
            IOUtility.PlayerPrefs.SaveEncryptedBool("Flag", true);
            IOUtility.PlayerPrefs.SaveEncryptedObject("Skin", new Saved { id = 3, name = "DefaultCar" });

            // The raw stored strings must not contain the plain values, so a direct read of the
            // underlying prefs shows neither 42 nor the car name.
            Assert.DoesNotContain("42", UnityEngine.PlayerPrefs.GetString("CurrentLevel"));
            Assert.DoesNotContain("DefaultCar", UnityEngine.PlayerPrefs.GetString("Skin"));

            Simulation.Reset(); // flushes to the file and reads it back
            Assert.Equal(42, IOUtility.PlayerPrefs.LoadEncryptedInt("CurrentLevel", 0));
            Assert.True(IOUtility.PlayerPrefs.LoadEncryptedBool("Flag", false));
            var skin = IOUtility.PlayerPrefs.LoadEncryptedObject<Saved>("Skin");
            Assert.Equal(3, skin.id);
            Assert.Equal("DefaultCar", skin.name);

            // A missing key gives back the caller's default for ints and null for objects, and a
            // deleted key reads as missing.
            Assert.Equal(7, IOUtility.PlayerPrefs.LoadEncryptedInt("Missing", 7));
            Assert.Null(IOUtility.PlayerPrefs.LoadEncryptedObject<Saved>("Missing"));
            IOUtility.PlayerPrefs.DeleteEncryptedKey("CurrentLevel");
            Assert.Equal(0, IOUtility.PlayerPrefs.LoadEncryptedInt("CurrentLevel", 0));
        }

        [Fact]
        public void ConditionsCombineAndCompareTheTimeSinceOpen()
        {
            var afterTwoSeconds = ConditionFactory.IntervalFromOpen(2f, CompareOperation.GreaterThanOrEqualTo);
            var never = new AllCondition();
            // Any over nothing is false, so this Any depends only on the two-second condition. For
            // the same reason, an All that includes an empty Any stays false even after the time
            // has passed.
            var any = new AnyCondition(afterTwoSeconds, new AnyCondition());

            Assert.False(afterTwoSeconds.IsSatisfied());
            Assert.False(any.IsSatisfied());
            Assert.True(never.IsSatisfied()); // all of none holds

            Simulation.Run(2.1f);
            Assert.True(afterTwoSeconds.IsSatisfied());
            Assert.True(any.IsSatisfied());
            Assert.False(new AllCondition(afterTwoSeconds, new AnyCondition()).IsSatisfied());
        }

        [Fact]
        public void EventKeyFiltersSelectByArgumentsAndNames()
        {
            var zeroArgs = new EventKey("tutorial_begin");
            var oneArg = new EventKey<int>("post score", "score");
            EventKeyFilter oneArgButNotScore = new OneArgFilter().And(new EventNameFilter("post_score").Not());

            Assert.True(new ZeroArgFilter().IsTargetEventKey(zeroArgs));
            Assert.False(new ZeroArgFilter().IsTargetEventKey(oneArg));
            // The key created from "post score" is matched by the filter for post_score, so the
            // space and the underscore compare the same.
            Assert.True(new EventNameFilter("post_score").IsTargetEventKey(oneArg));
            Assert.False(oneArgButNotScore.IsTargetEventKey(oneArg));
            Assert.True(oneArgButNotScore.IsTargetEventKey(new EventKey<int>("level", "value")));
            Assert.True(new EventKeyListFilter(zeroArgs).IsTargetEventKey(zeroArgs));
            // The list filter goes by key instance: a second key with the same name is not in the
            // list.
            Assert.False(new EventKeyListFilter(zeroArgs).IsTargetEventKey(new EventKey("tutorial_begin")));
        }
    }
}
