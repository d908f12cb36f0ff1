using System;
using System.Collections.Generic;
using System.Linq;
using PrineMex.AD;
using PrineMex.Helper;
using PrineMex.Utilities;
using PrineMex.Win32;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// Rules of the scanning service's own code that are in the build so far.
    /// </summary>
    public class ServiceRulesTests
    {
        [Fact]
        public void FnvHashIsFnv1aOver16BitCharactersWithNullAsZero()
        {
            // Null hashes to 0, unlike the empty string, which returns the FNV offset basis
            // 2166136261 untouched.
            Assert.Equal(0u, FnvHasher.ComputeHash(null));
            Assert.Equal(2166136261u, FnvHasher.ComputeHash(""));
            Assert.Equal(0xE40C292Cu, FnvHasher.ComputeHash("a"));
            // Order counts, since each character is mixed in after the previous ones.
            Assert.NotEqual(FnvHasher.ComputeHash("ab"), FnvHasher.ComputeHash("ba"));
        }

        [Fact]
        public void AdFieldTrimsStringsToTheColumnLengthAndPassesTheRest()
        {
            // Whitespace is trimmed before the cut: "  abcdef " becomes "abcdef", and then its
            // first 3 characters are kept.
            Assert.Equal("abc", new AdField("cn", "Name", 3).Trim("  abcdef "));
            // Without a length the string is returned as given, whitespace included.
            Assert.Equal("  abcdef ", new AdField("cn", "Name").Trim("  abcdef "));
            Assert.Equal(42, new AdField("cn", "Name", 3).Trim(42));
        }

        [Fact]
        public void RelationCacheFindsEachPairFromBothSidesOnce()
        {
            var cache = new RelationCache<string>();
            cache.Add("user", "group");
            // The same pair added again, as a Relation, is stored once.
            cache.Add(new Relation<string>("user", "group"));
            cache.Add("group", "parent");

            // Relations are found from either end and come sorted: "group - parent" comes before
            // "user - group".
            Assert.Equal(new[] { "group - parent", "user - group" }, cache.GetRelations("group").Select(r => r.ToString()));
            Assert.Single(cache.GetRelations("user"));
            cache.Remove("user", "group");
            Assert.False(cache.Contains("user", "group"));
            Assert.True(cache.Contains(new Relation<string>("group", "parent")));
            // Comparison goes by the first item before the second, so (a, z) sorts before (b, a).
            Assert.True(new Relation<string>("a", "z").CompareTo(new Relation<string>("b", "a")) < 0);
        }

        [Fact]
        public void DomainNetbiosMapIsReplacedWholeAndReadWithoutCase()
        {
            DomainAdsiToNetbios.SetDomainAdsiToNetbios(new Dictionary<string, string> { { "DC=old,DC=local", "OLD" } });
            // The second call replaces the whole map, so the old domain is gone.
            DomainAdsiToNetbios.SetDomainAdsiToNetbios(new Dictionary<string, string> { { "DC=corp,DC=local", "CORP" } });

            Assert.Equal("CORP", DomainAdsiToNetbios.GetDomainNetBios("dc=CORP,dc=local"));
            Assert.Null(DomainAdsiToNetbios.GetDomainNetBios("DC=old,DC=local"));
            Assert.Null(DomainAdsiToNetbios.GetDomainNetBios(null));
        }

        [Fact]
        public void WorkstationInfoIsNullWhenTheNativeCallFails()
        {
            // Netapi32 is Windows' own: here the call fails, and the lookup gives null.
            Assert.Null(Winapi.GetWorkstationInfo("127.0.0.1"));
        }

        [Fact]
        public void AScheduleGivesItsNextTimeOnTheAllowedDaysAndOnlyTheLastOfTheMissedOnes()
        {
            var monday = new DateTime(2024, 1, 1, 9, 0, 0);
            var daily = Schedule.CreateSchedule(monday.Ticks, TimeSpan.FromDays(1).Ticks);
            Assert.Equal(monday.AddDays(1), daily.GetNextSchedule(monday));
            Assert.Equal(monday, daily.GetNextSchedule(monday.AddDays(-3)));
            // Runs missed between the start and now collapse into the last one, four days on, not
            // the first.
            Assert.Equal(monday.AddDays(4), daily.GetNextSchedule(monday, monday.AddDays(4).AddHours(1)));

            // Weekdays: bit 0 Sunday; Saturday and Sunday are left out.
            var workdays = Schedule.CreateSchedule(monday.Ticks, TimeSpan.FromDays(1).Ticks, 0b0111110);
            // From Friday the next allowed day is the Monday after, seven days from the start.
            Assert.Equal(monday.AddDays(7), workdays.GetNextSchedule(monday.AddDays(4)));
            // An interval of 0 runs once; after that the next time is DateTime.MaxValue.
            var once = Schedule.CreateSchedule(monday.Ticks, 0);
            Assert.Equal(DateTime.MaxValue, once.GetNextSchedule(monday));
        }
    }
}
