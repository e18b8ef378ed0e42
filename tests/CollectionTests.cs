/*
 * Checks that BatchCollection and SegmentCollection behave alike. Add hands back each item's
 * position in insertion order, and the setter swaps an entry in place. IndexOf finds an entry by
 * the instance it holds, not by an equal ID.
 */
namespace Microsoft.RDX.Services.Tests
{
    using System;
    using Xunit;

    public class CollectionTests
    {
        [Fact]
        public void BatchCollectionAddsReplacesAndFindsTheSameInstance()
        {
            BatchCollection batches = new BatchCollection();
            BatchInfo first = new BatchInfo { BatchID = Guid.NewGuid() };
            BatchInfo second = new BatchInfo { BatchID = Guid.NewGuid() };
            BatchInfo replacement = new BatchInfo { BatchID = Guid.NewGuid() };

            // The first Add returns 0 and the second returns 1, so Add reports the new item's
            // index.
            Assert.Equal(0, batches.Add(first));
            Assert.Equal(1, batches.Add(second));
            batches[1] = replacement;

            Assert.Same(replacement, batches[1]);
            Assert.Equal(1, batches.IndexOf(replacement));
            // After the swap, the replaced item is no longer in the collection, so looking it up
            // gives -1.
            Assert.Equal(-1, batches.IndexOf(second));
            // A fresh object carrying the same BatchID must not match, so IndexOf cannot be
            // comparing IDs.
            Assert.Equal(-1, batches.IndexOf(new BatchInfo { BatchID = first.BatchID }));
        }

        [Fact]
        public void SegmentCollectionAddsReplacesAndFindsTheSameInstance()
        {
            SegmentCollection segments = new SegmentCollection();
            SegmentInfo first = new SegmentInfo { SegmentID = 1 };
            SegmentInfo second = new SegmentInfo { SegmentID = 2 };
            SegmentInfo replacement = new SegmentInfo { SegmentID = 3 };

            Assert.Equal(0, segments.Add(first));
            Assert.Equal(1, segments.Add(second));
            segments[1] = replacement;

            Assert.Same(replacement, segments[1]);
            Assert.Equal(1, segments.IndexOf(replacement));
            Assert.Equal(-1, segments.IndexOf(second));
            // Same rule as for batches: equal SegmentID on a new instance still yields -1.
            Assert.Equal(-1, segments.IndexOf(new SegmentInfo { SegmentID = 1 }));
        }
    }
}
