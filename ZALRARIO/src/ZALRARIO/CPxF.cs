
/*
 * Holds data for one card: an ID string, an integer result, a count and three byte buffers of
 * fixed starting sizes. Every field is read and written through plain properties that do no
 * checks.
 */
namespace ZALRARIO
{
    public class CPxF
    {
        public const int FP_SIZE = 386;
        public const int FV_SIZE = 1072;
        
        private string mCardID;       
        private int mRes;
        private int mDoTime;
        /// <summary>
        /// The first two buffers start at FP_SIZE (386) bytes and the third at FV_SIZE (1072). A
        /// setter swaps in the caller's array, which can have any length.
        /// </summary>
        private byte[] mFP_1 = new byte[FP_SIZE];
        private byte[] mFP_2 = new byte[FP_SIZE];
        private byte[] mFP_3 = new byte[FV_SIZE];
        private int mFVSize;

        public static int MaxRetryTime = 2;
        public string CardID
        {
            set { mCardID = value; }
            get { return mCardID; }
        }
        public int Res
        {
            set { mRes = value; }
            get { return mRes; }
        }
        public int DoTime
        {
            set { mDoTime = value; }
            get { return mDoTime; }
        }
        public byte[] FP_1
        {
            set { mFP_1 = value; }
            get { return mFP_1; }
        }
        public byte[] FP_2
        {
            set { mFP_2 = value; }
            get { return mFP_2; }
        }
        public byte[] FP_3
        {
            set { mFP_3 = value; }
            get { return mFP_3; }
        }
        public CPxF(string inCardID)
        {
            // Res starts at -1 until a caller sets it.
            mRes = -1;
            mCardID = inCardID;           
        }

        public int FVSize { get => mFVSize; set => mFVSize = value; }
    }
}
