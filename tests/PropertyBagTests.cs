/*
 * Checks PropertyBag built from a flat array of alternating keys and values. ToStringArray hands
 * the pairs back sorted by key, and that output builds an equal bag. An array of odd length is
 * rejected.
 */
namespace Microsoft.RDX.Services.Tests
{
    using System;
    using Xunit;

    public class PropertyBagTests
    {
        [Fact]
        public void StringArrayComesBackInKeyOrderAndReadsBack()
        {
            PropertyBag bag = new PropertyBag(new string[] { "To", "partner-b", "From", "partner-a" });

            string[] pairs = bag.ToStringArray();

            Assert.Equal(new string[] { "From", "partner-a", "To", "partner-b" }, pairs);
            Assert.Equal(pairs, new PropertyBag(pairs).ToStringArray());
        }

        [Fact]
        public void AddGivesTheIndexBeforeSortingAndKeepsKeyOrder()
        {
            PropertyBag bag = new PropertyBag(new string[] { "b", "2", "c", "3" });

            // The bag already holds two items, so Add returns 2 even though "a" sorts to the front
            // afterwards.
            Assert.Equal(2, bag.Add(new PropertyBagItem("a", "1")));
            Assert.Equal(new string[] { "a", "1", "b", "2", "c", "3" }, bag.ToStringArray());
        }

        [Fact]
        public void FindMatchesOnTheKeyAlone()
        {
            PropertyBag bag = new PropertyBag(new string[] { "To", "partner-b", "From", "partner-a" });

            // The value "other" is ignored, since Find compares keys only. A key that is absent
            // gives null.
            Assert.Equal("partner-b", bag.Find(new PropertyBagItem("To", "other")).ItemValue);
            Assert.Null(bag.Find(new PropertyBagItem("Mailbox", "partner-b")));
        }

        [Fact]
        public void OddLengthArrayThrows()
        {
            Assert.ThrowsAny<Exception>(() => new PropertyBag(new string[] { "To", "partner-b", "From" }));
        }
    }
}
