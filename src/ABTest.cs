using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Puts each device into a stable group per test by hashing the device id together with the test
/// id.
/// </summary>
public static class ABTest
{
    public class Test
    {
        public TestId ID;
        public int NumberOfGroups;
        public int DefaultGroup;
        public DateTime? StartDate;
        public DateTime? EndDate;
        public int CurrentUserGroup;

        /// <summary>
        /// DefaultGroup is left at 0 and StartDate and EndDate at null, so a new test counts as
        /// running until dates are given.
        /// </summary>
        public Test(TestId id, int numGroups)
        {
            ID = id;
            NumberOfGroups = numGroups;
        }
    }

    public enum TestId
    {
        AdLifeReward,
    }

    static ABTest()
    {
        _currentTests = new Dictionary<TestId, Test>
        {
            { TestId.AdLifeReward, new Test(TestId.AdLifeReward, 3) },
        };

        _testGroupCache = new Dictionary<TestId, int>();
    }

    //Hashed map holding all the tests
    private static Dictionary<TestId, Test> _currentTests;

    // Users group will not change during a test, so we can cache and re-use it
    private static Dictionary<TestId, int> _testGroupCache;

    public static Test GetTestForUser(TestId id)
    {
        var test = _currentTests[id];
        // Outside the date window every user gets DefaultGroup; within it each user gets the
        // hashed group.
        if (test.StartDate != null && test.StartDate > DateTime.Now)
        {
            // test hasn't started, default group
            test.CurrentUserGroup = test.DefaultGroup;
        }
        else if (test.EndDate != null && test.EndDate < DateTime.Now)
        {
            // test has ended, default group
            test.CurrentUserGroup = test.DefaultGroup;
        }
        else
        {
            // test is running right now!
            test.CurrentUserGroup = GenerateGroupForUser(test);
        }
        return test;
    }

    private static int GenerateGroupForUser(Test test)
    {
        if (_testGroupCache.ContainsKey(test.ID))
        {
            return _testGroupCache[test.ID];
        }

        // get a unique id for the user
        var deviceId = SystemInfo.deviceUniqueIdentifier;

        // crypto craziness making a random number from a hash
        var sha1 = new SHA1CryptoServiceProvider();
        // Including the test id gives the same device different groups in different tests.
        var sourceBytes = Encoding.UTF8.GetBytes(deviceId + test.ID);
        var hash = sha1.ComputeHash(sourceBytes);
        // Seeding from the first four bytes of the hash makes Next return the same group on every
        // run for that device and test.
        var rand = new System.Random(BitConverter.ToInt32(hash, 0));

        // cache the group and return it
        var group = rand.Next(test.NumberOfGroups);
        _testGroupCache[test.ID] = group;
        return group;
    }
}
