using System;
using System.Linq;
using System.IO.Ports;

namespace SDKLibrary.CommunicateTools
{
    public class CSerialCommunicate : ACommunicateBase
    {
        #region CONST MEMBERS
        // Default Baudrate.
        private const int        DEFAULT_BAUDRATE       = 19200;

        // Min/Max sleep
        private const int        MIN_SLEEP_TIME         = 50;					    // UNIT - ms 

        private const int        MAX_WRITE_TIMEOUT      = 1000;		            // UNIT - ms
        private const int        MAX_TIMEOUT_TICK       = 10000;		            // UNIT - ms
        private const int        MIN_TIMEOUT_TICK       =  2500;		            // UNIT - ms
        private const int        DEFAULT_TIMEOUT_TICK   =  5000;		            // UNIT - ms
        #endregion // CONST MEMBERS

        #region MEMBERS
        // Serial port members
        private string           _COM_No;							            // COM port string
        private int              _BaudRate;							            // Band Rate
        private SerialPort       _SerialPort;						            // SERIAL PORT
        #endregion MEMBERS


        #region CONTRUCT & DESTORY
        //
        // 建構及初始化
        //
        public CSerialCommunicate( string inCOM_No ){
            // Defaults are 19200 baud and a 5000 ms timeout.
            Initialize( inCOM_No, DEFAULT_BAUDRATE, DEFAULT_TIMEOUT_TICK );
        }

        public CSerialCommunicate( string inCOM_No, int inBaudRate ){
            Initialize( inCOM_No, inBaudRate, DEFAULT_TIMEOUT_TICK );
        }

        public CSerialCommunicate( string inCOM_No, int inBaudRate, int inTimeout ){
            Initialize( inCOM_No, inBaudRate, inTimeout );
        }

        public CSerialCommunicate( string inCOM_No, int inBaudRate, Parity inParity, StopBits inStopBit, int inTimeout ){
            Initialize( inCOM_No, inBaudRate, inParity, inStopBit, inTimeout );
        }

        ~CSerialCommunicate(){
            Terminate();
        }

        /// <summary>
        /// Method - Initialize is do initialization variables.
        /// </summary>
        /// <param name="inCOM_No">COM port NO. string.</param>
        /// <param name="inBaudRate">Com baudrate.</param>
        /// <param name="inTimeout">Communicate timeout.</param>
        private void            Initialize( string inCOM_No, int inBaudRate, int inTimeout ) {
            // Initial data
            base.Initialize( inTimeout );
            // The port name is upper-cased so Equals can match names regardless of case.
            this._COM_No		    = inCOM_No.ToUpper();	            // COM NO STRING
            this._BaudRate	        = inBaudRate;		                // COM BAUDRATE

            // SERIAL PORT
            this._SerialPort	    = new SerialPort();                 //
            this._SerialPort.PortName	            = this._COM_No;     // SET COMPORT
            this._SerialPort.BaudRate	            = inBaudRate;       // SET BAUDRATE
            this._SerialPort.WriteTimeout	        = MAX_WRITE_TIMEOUT;
            // The timeout setter has already clamped the total to 2500..10000 ms, so the read
            // timeout, total minus the 1000 ms write timeout, is 1500..9000 ms.
            this._SerialPort.ReadTimeout 	        = this._Timeout - MAX_WRITE_TIMEOUT; //  TOTAL - WRITE
        }

        private void            Initialize(string inCOM_No, int inBaudRate, Parity inParity, StopBits inStopBit, int inTimeout) {
            // Initial data
            base.Initialize(inTimeout);
            this._COM_No = inCOM_No.ToUpper();      // COM NO STRING
            this._BaudRate = inBaudRate;            // COM BAUDRATE

            // SERIAL PORT
            this._SerialPort = new SerialPort();    //
            this._SerialPort.PortName = this._COM_No;   // SET COMPORT
            this._SerialPort.BaudRate = inBaudRate;     // SET BAUDRATE
            this._SerialPort.Parity = inParity;
            this._SerialPort.StopBits = inStopBit;
            this._SerialPort.WriteTimeout = MAX_WRITE_TIMEOUT;
            this._SerialPort.ReadTimeout = this._Timeout - MAX_WRITE_TIMEOUT; //  TOTAL - WRITE
        }

        private void            Terminate(){
            this.Close();

            // After Terminate the port is null, so the object cannot be connected again.
            this._SerialPort    = null;
            this._Talking       = null;
        }
        #endregion // CONSTRUCT & DESTORY

        #region IMPLIMENT MEMBERS
        /// <summary>
        /// Method - Position.is get COM channel string.
        /// </summary>
        public override string              Position {
            get{ return (this._COM_No + ":" + this._BaudRate.ToString( )); }
        }

        /// <summary>
        /// Method - Timeout.is get and set time out value.
        /// </summary>
        public override int                 Timeout {
            get{ return this._Timeout;        }
            // Out-of-range values are clamped, not rejected.
            set{ this._Timeout  = GetSafeValueEx(
                                        value, MIN_TIMEOUT_TICK, MAX_TIMEOUT_TICK );
            }
        }

        /// <summary>
        /// Implement interface IDvice
        /// </summary>
        /// <param name="inTarget"></param>
        /// <returns></returns>
        public override bool                Equals( string inTarget ){
            // Throws if inTarget is null.
            return this._COM_No.CompareTo( inTarget.ToUpper( ) ) == 0;
        }

        /// <summary>
        /// Method - Connect.is turn ON COM channel. Before Communicate must do this function.
        /// </summary>
        /// <returns>Connecting Status.</returns>
        public override bool                Connect() {
            // Connecting again while already connected does nothing and reports success.
            if( false != this._IsConnected ){
                return true;
            }

            // A short pause before opening gives time after a previous Close.
            System.Threading.Thread.Sleep( CSerialCommunicate.MIN_SLEEP_TIME );
            try{
                // NEW COM CHANNEL
                this._SerialPort.Open();
                this._IsConnected           = this._SerialPort.IsOpen;
            }
            catch( Exception parameter ) {
                this._IsConnected           = false;
            }
            return this._IsConnected;
        }
        
        /// <summary>
        /// Method - Close is tala communicte COM port.
        /// After Communicate must do this function.
        /// </summary>
        public override void                Close(){
            try
            {
                this._IsConnected	= false;
                this._SerialPort.Close();
            }
            catch (Exception e)
            {
            }
            System.Threading.Thread.Sleep(CSerialCommunicate.MIN_SLEEP_TIME);
        }
        #endregion // IMPLIMENT MEMBERS

        #region PROTECTED MEMBERS
        protected override byte[]           RunTalking(){
            System.Console.WriteLine( "In CSerialCommunicate.RunTalking() , Now is : " + DateTime.Now.ToString( "HH:mm:ss.fffffffzz" ) );

            // Return Data
            byte[]  ret_bytes	            = null;
            // Reflects a port that was closed underneath this object back into the connected flag.
            if( false == this._SerialPort.IsOpen ){
                this._IsConnected           = this._SerialPort.IsOpen;
                return ret_bytes;
            }

            // Do Talking
            // Temp timeout tickes
		    long  dwTicks			        = this._Timeout * CSerialCommunicate.MAX_TIMEOUT_TICK;	// Need to timeout
		    long  dwStart			        = DateTime.Now.Ticks;
		    this._SerialPort.Write( this._WriteBuffer, 0, this._WriteSize );		// Send
		    // Stale bytes from an earlier exchange are cleared so the frame search sees only this
		    // reply.
		    Array.Clear( this._ReadBuffer, 0, DEFAULT_BUFFER_LENGTH );	// Clear Receive Buffer
		    this._ReadSize		            = 0;				    // Reset Receive Buffer counter

		    // READ-LOOP Variable.
		    int     n_tmp_head              = -1;
            int     n_tmp_tail              = -1;
            bool    b_read_ok               = false;

		    // Doing Read
		    do{
                // fixed hardware issue
                // add sleep after write command
                System.Threading.Thread.Sleep(CSerialCommunicate.MIN_SLEEP_TIME); // help for process more efficiency
                try{
                    // Read data from serial port
                    byte[]  tmp_bytes       = new byte[DEFAULT_BUFFER_LENGTH];
                    // Reads block up to ReadTimeout; a timeout throws and is swallowed, so the
                    // loop goes on until the overall deadline.
                    int     tmp_count       = this._SerialPort.Read( tmp_bytes, 0, DEFAULT_BUFFER_LENGTH );
                    Console.WriteLine("_serialPort.Read() , tempReadSize is : " + tmp_count.ToString());
                    if (tmp_count > 0){
                        // Copies only what still fits, so _ReadSize never passes the buffer length
                        // and the loop ends when it is full.
                        int n = (tmp_count <= DEFAULT_BUFFER_LENGTH - this._ReadSize ? tmp_count : DEFAULT_BUFFER_LENGTH - this._ReadSize);
                        Array.Copy(tmp_bytes, 0, this._ReadBuffer, this._ReadSize, n);
                        this._ReadSize += n;
                        // This port always uses the 24-byte-mode frame check.
                        b_read_ok = this.CheckReadBuffer24(ref n_tmp_head, ref n_tmp_tail);
                    }
                }
                catch( Exception parameter ){
                }
		    }while( DateTime.Now.Ticks - dwStart < dwTicks 
                    && false            == b_read_ok 
                    && this._ReadSize   < DEFAULT_BUFFER_LENGTH );

		    if( true			== b_read_ok 
                && n_tmp_head		>= 0
                && n_tmp_tail		>= 0
                && n_tmp_head		< n_tmp_tail ){
			    // The tail from CheckReadBuffer24 is just past the frame, so the copied span is the
			    // tail minus the start.
			    int count		            = n_tmp_tail - n_tmp_head;
			    ret_bytes		            = new byte[ count ];
			    Array.Copy( this._ReadBuffer, n_tmp_head, ret_bytes, 0, count );
		    }
            System.Console.WriteLine( "Out CSerialCommunicate.RunTalking() , Now is : " + DateTime.Now.ToString( "HH:mm:ss.fffffffzz" ) );
		    return ret_bytes;
        }
        #endregion // PROTECTED MEMBERS
    }
}
