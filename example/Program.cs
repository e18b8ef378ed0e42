namespace Microsoft.RDX.Services.Example
{
    using System;
    using System.Diagnostics;

    // Reads key value pairs from the arguments into a PropertyBag and prints them in key order.
    class Program
    {
        static int Main(string[] args)
        {
            string[] pairs;
            try
            {
                pairs = new PropertyBag(args).ToStringArray();
            }
            catch (Exception e)
            {
                new RdxException("The arguments are not key value pairs", e).Record(EventLogEntryType.Error, false);
                Console.Error.WriteLine("The arguments are not key value pairs; the error went to the event log.");
                return 1;
            }
            for (int i = 0; i < pairs.Length; i += 2)
                Console.WriteLine(pairs[i] + "=" + pairs[i + 1]);
            return 0;
        }
    }
}
