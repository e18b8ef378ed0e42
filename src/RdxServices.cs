namespace Microsoft.RDX.Services 
{
	using System;
	using System.Text;
	using System.IO;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Collections;

	/// <summary>
	/// Stored as a byte, which is how SendSegment passes status back through ref byte
	/// DocumentStatus. This is why FATAL_ERROR is 255 and not -1.
	/// </summary>
	public enum DOCUMENTSTATUS: byte
	{
		DOC_STATUS_FATAL_ERROR = 255,		// A fatal error has occurred, likely a bug
		DOC_STATUS_UNKNOWN = 0,				// unknown - no segmens have been added
		DOC_STATUS_INCOMPLETE = 1,			// FEC check of all segments added so far is good, but not all segments are here
		DOC_STATUS_INCOMPLETE_ERROR = 2,	// FEC check of all segments added so far reveals errors
		DOC_STATUS_COMPLETE = 3,			// All segments received and FEC check of entire document is successful
		DOC_STATUS_COMPLETE_ERROR = 4,		// All segments received but FEC check of entire document reveals errors
		DOC_STATUS_DONE = 5,				// Document has already been consumed and removed from the RdxReceive queue
		DOC_STATUS_DUPLICATE = 6,			// Document has previously been received and has been flushed from the RdxReceive
		DOC_STATUS_INVALID_SIGNATURE = 7,
	};

	/// <summary>
	/// Values fit in a byte to match the byte DocumentFormat fields.
	/// </summary>
	public enum DOCUMENTFORMAT: byte
	{
		DOC_RECEIVE_RECEIPT = 1,
		DOC_SEND_RECEIPT = 2,
		DOC_BINARY = 3,
		DOC_X12 = 4,
		DOC_EDIFACT = 5,
		DOC_EBXML = 6,
		DOC_OTHER = 99,
		DOC_EXPIRATION_NOTICE = 128,
	}

    public enum RdxError
    {
        GetNextDocument = 1001,
        CopyError = 1002,
        Unknown = 9999,
    }

    // Exception class. This is pretty generic now so it can handle MS exceptions or Win32 errors.
    public class RdxException : Exception
    {
        // For a Win32 error code
        private UInt32 ErrorCode;  
        private string ErrorMsg;

        // HRESULT
        public Int32 HR;

        public RdxException(string msg, Exception e)
            : base(msg, e)
        {
            ErrorCode = 0;
            ErrorMsg = e.Message;
            // Keeps the HRESULT of the wrapped exception so Record can log it. ErrorCode stays 0
            // to mark this as the HRESULT case.
            HR = Marshal.GetHRForException(e);
        }

        public RdxException(string msg, UInt32 rc)
        {
            // A nonzero rc makes Record log the Win32 code and use it as the exit code.
            ErrorCode = rc;
            ErrorMsg = msg;
        }

        /////////////////////////////////////////////////////////////////////
        public int  Record(EventLogEntryType eType, bool bAbort)
        {
            int rc = 0;
            int retval = 0;

            try
            {
                string msg;
                EventLog log = new EventLog();

                log.Source = "RDX";
                // ErrorCode 0 selects the HRESULT path, which is the only path the exception
                // constructor takes. An error built from a Win32 code of 0 also lands here, with
                // HR left at 0.
                if (0 == ErrorCode)
                {
                    retval = HR;
                    StringWriter sWriter = new StringWriter();

                    // X prints the HRESULT as unsigned hex, so a failure code such as -2147024894
                    // shows as 0x80070002.
                    sWriter.Write("{0:X}", HR);
                    msg = "  HResult = 0x" + sWriter.ToString() + "    " + this.ToString();
                }
                else
                {
                    retval = (int)ErrorCode;
                    msg = "Win32 Error Code = " + ErrorCode.ToString() + "  " + ErrorMsg;
                }
                log.WriteEntry(msg, eType);
                log.Dispose();
            }
            catch (Exception)
            {
                rc = -1;
            }

            // Exits even when writing to the event log failed. The exit code is the Win32 error
            // code, or the HRESULT when the error came from an exception.
            if (bAbort)
                Environment.Exit(retval);
            // Returns -1 only when building or writing the event log entry threw, otherwise 0.
            return rc;
        }
    };


	// Public class to describe a batch item.  This class contains all the information
	// about a batch of documents being received or sent
	public class BatchInfo
	{
		public Guid BatchID;
		public Guid DocumentID;
		public Guid ParentDocID;		// doc describes, is receipt of, or is error in reception of doc with this ID
		public string PartnerIdFrom;
		public string PartnerIdTo;
		public string MailboxTo;
		public byte Encoding;           // Character encoding for text docs
		public byte DocumentFormat;     // None, compression, digital signature, etc.
		public Int64 SegmentsReceived;
		/// <summary>
		/// Int64 holds 0xFFFFFFFF as 4294967295, not -1.
		/// </summary>
		public Int64 TotalSegments;		// 0xFFFFFFFF when unknown
		public DateTime TimeDate;
	}
	
	// This is the collection class for BatchInfo
	//
	///////////////////////////////////////////////////////////////////////////
	[CLSCompliant(false)]
	public class BatchCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Returns the index at which the item was appended.
		/// </summary>
		public Int32 Add(BatchInfo bi)
		{
			// Add to the internal list
			return List.Add(bi);
		}
		public BatchInfo this[Int32 Index]
		{
			get
			{
				// Get the item off the internal list
				return (BatchInfo)List[Index];
			}
			set
			{
				List[Index] = value;
			}
		}
        /// <summary>
        /// BatchInfo does not override Equals, so this finds only the same instance. It returns -1
        /// for an equal copy.
        /// </summary>
        public Int32 IndexOf(BatchInfo bi)
        {
            // Is it already here?
            return List.IndexOf(bi);
        }
	}



	// Public class to describe a received segment.  This class contains important
	// information from the RdxReceiveStatus structure plus two additional IDs that are
	// internal to this help class to uniquely identify batches and docuements.
	//
	//////////////////////////////////////////////////////////////////////////////
	public class FullSegmentInfo
	{
		public Guid BatchID;
		public Guid DocumentID;
		public Guid ParentDocID;
		public Int64 SegmentID;
		public Int64 SegmentOffset;
		public Int32 SegmentSize;
		public string PartnerIdFrom;
		public string PartnerIdTo;
		public string MailboxTo;
		public byte Encoding;
		public byte DocumentFormat;
		public bool LastSegment;
		public DateTime TimeDate;
		public string URL;
		public DateTime ExpirationTime;
		public bool ReceiveReceipt;
		public bool SendReceipt;
		public string[] PropertyBag;
        public string DocDesc;
	}
	
    // Public class to describe a received segment.  This is a stripped down version of 
    // FullSegmentInfo with the fields that we care about in a listing of segments received
    // for a batch.
    //
    //////////////////////////////////////////////////////////////////////////////
    public class SegmentInfo
    {
        public Guid BatchID;
        public Int64 SegmentID;
        public Int64 SegmentOffset;
        public Int32 SegmentSize;
    }

	// This is the collection class for SegmentInfo
	//
	///////////////////////////////////////////////////////////////////////////
	[CLSCompliant(false)]
	public class SegmentCollection : System.Collections.CollectionBase
	{
		public Int32 Add(SegmentInfo si)
		{
			// Add to the internal list
			return List.Add(si);
		}
		public SegmentInfo this[Int32 Index]
		{
			get
			{
				// Get the item off the internal list
				return (SegmentInfo)List[Index];
			}
			set
			{
				List[Index] = value;
			}
		}
        /// <summary>
        /// SegmentInfo does not override Equals, so only the same instance is found.
        /// </summary>
        public Int32 IndexOf(SegmentInfo si)
        {
            // Is it already here?
            return List.IndexOf(si);
        }
	}
    public interface IRdxSendService
    {
        /// <summary>
        /// The document status comes back through DocumentStatus as a raw DOCUMENTSTATUS byte.
        /// </summary>
        int SendSegment(	Guid BatchID,
				    Guid DocumentID,
				    Guid ParentDocID,
				    string PartnerIdFrom,
				    string PartnerIdTo,
				    string MailboxTo,
				    string URL,
				    string DocDesc,
				    string[] PropertyBag,
				    DateTime ExpirationTime,
				    bool ReceiveReceipt,
				    bool SendReceipt,
				    byte DocumentEncoding,
				    byte DocumentFormat,
				    Int64 DocumentSize,
				    byte[] SegmentData,
				    Int64 SegmentID,
				    Int64 SegmentOffset,
				    bool LastSegment,
				    byte[] Signature,
				    ref byte DocumentStatus);

        int SendTextDocument(   ref Guid DocumentID,
				        Guid ParentDocumentID,
				        string PartnerIdFrom,
				        string PartnerIdTo,
				        string MailboxTo,
				        string URL,
				        string DocDesc,
				        string[] PropertyBag,
				        DateTime ExpirationTime,
				        bool ReceiveReceipt,
				        bool SendReceipt,
				        byte DocumentEncoding,
				        byte DocumentFormat,
				        string Document,
				        byte[] Signature);

        int SendBinaryDocument( ref Guid DocumentID,
				        Guid ParentDocumentID,
				        string PartnerIdFrom,
				        string PartnerIdTo,
				        string MailboxTo,
				        string URL,
				        string DocDesc,
				        string[] PropertyBag,
				        DateTime ExpirationTime,
				        bool ReceiveReceipt,
				        bool SendReceipt,
				        byte DocumentEncoding,
				        byte DocumentFormat,
				        byte[] Document,
				        byte[] Signature);

        int DeleteDocumentBatch(string PartnerID, Guid BatchID);

        int GetPartialDocuments(string PartnerID, out BatchCollection DocumentInfo);

        int GetSegmentList(string PartnerID, Guid BatchID, out SegmentCollection SegmentInfo);

        int GetSegmentData( string PartnerID,
				    Guid BatchID,
				    Int64 SegmentID,
				    Int64 SegmentOffset,
				    Int32 Count,
				    out byte[] SegmentData);

        int BatchIDToDocumentID(string PartnerID, 
                    Guid BatchID, 
                    out Guid DocumentID);

    }

    public class PropertyBagItem : IComparable
    {
        public string ItemKey;
        public string ItemValue;

        public PropertyBagItem(string KeyIn, string ValueIn)
        {
            ItemKey = KeyIn;
            ItemValue = ValueIn;
        }
        /// <summary>
        /// Orders by key with string.Compare, which is culture-sensitive. Value plays no part, so
        /// two items with equal keys compare equal.
        /// </summary>
        public int CompareTo(object ObjIn)
        {
            PropertyBagItem p = (PropertyBagItem)ObjIn;
            return string.Compare(this.ItemKey, p.ItemKey);
        }
        /// <summary>
        /// Equality is by key only, to match CompareTo. Any other type of argument makes the cast
        /// throw.
        /// </summary>
        public override bool Equals(object ObjIn)
        {
            PropertyBagItem p = (PropertyBagItem)ObjIn;
            return 0 == string.Compare(this.ItemKey, p.ItemKey);
        }
        /// <summary>
        /// A constant hash keeps items with equal keys hashing alike, consistent with key-only
        /// Equals.
        /// </summary>
        public override int GetHashCode()  // Not used
        {
            return 0;
        }
        public bool Equals(object ObjIn1, object ObjIn2)
        {
            PropertyBagItem p1 = (PropertyBagItem)ObjIn1;
            PropertyBagItem p2 = (PropertyBagItem)ObjIn2;
            return 0 == string.Compare(p1.ItemKey, p2.ItemKey);
        }
    }

    public class PropertyBag : ArrayList
    {
        public PropertyBag()
        {
        }

        public PropertyBag(string[] sPropertyBag)
        {
            FromStringArray(sPropertyBag);
        }
        public Int32 Add(PropertyBagItem E)
        {
            // This is the position before sorting, so after Sort the item may sit at a different
            // index.
            Int32 index = base.Add(E);
            // Keeps the list ordered by key so Find can use BinarySearch.
            this.Sort();

            return(index);
        }

        public PropertyBagItem Find(PropertyBagItem E)
        {
            // Matches on key only and ignores the value of E. A negative result from BinarySearch
            // means no item has that key.
            Int32 index = this.BinarySearch(E);

            if (index >= 0)
                return((PropertyBagItem)this[index]);
            else
                return(null);
        }

        // Serialize this object into a string arrays
        public string[] ToStringArray()
        {
            Int32 i;
            PropertyBagItem p;
            // Two slots per item, laid out key then value in key order. For 2 items this gives 4
            // strings: k0, v0, k1, v1, the same layout FromStringArray reads.
            string[] sa = new string[this.Count * 2];
            
            for (i=0; i<this.Count; i++)
            {
                p = (PropertyBagItem)this[i];
                sa[i*2] = p.ItemKey;
                sa[(i*2)+1] = p.ItemValue;
            }

            return(sa);            
        }
        public void FromStringArray(string[] sIn)
        {
            Int32 i;

            // Expects key, value pairs. A null array, or an odd length that makes sIn[i+1] run
            // past the end, throws. Items are appended to any already in the bag.
            for (i=0; i < sIn.Length; i=i+2)
            {
                PropertyBagItem p = new PropertyBagItem(sIn[i], sIn[i+1]);
                base.Add(p);
            }

            // Sorted once after all pairs are added instead of after each one, which Add would do.
            this.Sort();
        }
    }
}
