using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Data
{
    /// <summary>
    /// Entry points into MELROREL.dll with the Cdecl calling convention. Pointer parameters need an
    /// unsafe context and buffers allocated by the caller.
    /// </summary>
    public static class PlateHandlerInterop
    {
        // Description: Authenticate the user login phrase
        // 	              user_phrase – maximum 8 character phrase
        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnAuthenticate", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Authenticate(String user_phrase);

        // Description: Set the measurement threshold
        // Parameter1: threshold in Kg, between 1 and 9
        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "SetThreshold", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThreshold(float Threshold);

        /// <summary>
        /// Same float threshold argument as SetThreshold, for the COP line; returns 0 or -1 like
        /// the other calls.
        /// </summary>
        [DllImport(@"MELROREL.dll", EntryPoint = "SetThresholdCOPLine", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThresholdCOPLine(float Threshold);

        // Description: Starts a new Measurement and stores it in the specified measurementstore
        // Parameter1: StoreID – the requested measurementstore
        //             (0<=StoreID<=65535|0xFFFF) StoreID is a sequence counting InStore ids. 
        //             The id with the smallest value 0 is the youngest. 
        //             To keep an old measurement, its id can be marked with the use
        //             of negative numbers. These ids are called storebuffer ids and individually
        //             protected against overwriting. 0xFFFF is an empty measurementstore.
        // Parameter2: FootSize (Plate size in number of foot sizes ex: FootSize *11.9999f)
        // Parameter3: interp (Factor by wich wont to interpolate fe. 2 is 24x16 scanpad)
        //
        //
        // Return Value: Success of operation: 0 or -1. Call this function several times
        //               for several sessions
        [DllImport(@"MELROREL.dll", EntryPoint = "fnStartNewMeasurement", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int StartNewMeasurement(int Protocol, int* StoreID, int FootSize, int interp);

        // Description:Queries status of a Measurement with a given measurement store Id
        // Parameter1:StoreID–
        // Parameter2: int *MeasurementStatus –
        // (Measurement completed: 1; Measurement in progress (not yet completed ): 0)
        // Parameter3:  int *FrameCounter – Number of frames in present measurement 
        // Parameter4: int *ContactCounter – Number of Contact  in present measurement

        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnStatusMeasurementInStore", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int StatusMeasurementInStore(int StoreID,
                                                               int* MeasurementStatus,
                                                               int* FrameCounter,
                                                               int* ContactCounter);


        // Description: Query progress of calcualation
        // Parameter1: ID of measurement whos calcualtions you wish to query
        // Parameter2 – the pointer to var which will return the status. (1=complete, 0.5 = pending, 0 =not started )
        //Note: THIS FUNCTION SHOULD BE USED WITH PROTOCOL : EleWalk or PlateWalk to monitor the status of the calcualtions.
        //            Calcualtions for Overlay views shall be made using fnGetCalculations 
        //
        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnGetCalculationsStatus", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetCalculationsStatus(int StoreID,
                                                    float* pStatus);


        //////////////////////////////////////////
        //// Description: Gets requested frame from the measurementstore specified
        //// Parameter1: frame, the requested frame
        //// Parameter2: pBuffer, a float buffer of 24*16 (SensorsNumber) floats, in which
        ////              the frame shall be stored
        //// Parameter3: The Requested StoreID
        //// Parameter3: interp( factor to interpolate by : 2)
        //// Parameter3: timestamp, pointer to a double, 
        ////              wich contains the time stamp of the measurement performed in Microseconds.
        ///
        //// Note: Do use this funciton for retrieve only frames, for others do use fnPreview());

        //// Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnGetFrameMeasurementStore", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetFrameMeasurementStore(int frame,
                                                           int StoreID,
                                                           float* pBuffer,
                                                           int interp,
                                                           double* timestamp);


        // Description: Gets the size of a requested calculation, typically called one time before fnGetCalculations();
        // Parameter1: int storeId, the requested measurementstore id
        // Parameter2: int CalculationID, the calculation ID alWayssee Calculation_ID
        // Parameter3: int * pBufferSize, a pointer to an int , containing the size of the buffer
        //                    you should allocate before a fnGetCalculations() call for the given calculation

        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnGetCalculationsSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetCalculationsSize(int StoreID,
                                                       int CalculationID,
                                                       int* pBufferSize);

        // Description: Gets calculations data
        // Parameter1: int StoreID, the ID of the measurementstore whos calculations you wish to query
        // Parameter2: an calculation_ID , see protocol_id for a list of possible calcualtions.
        // Parameter3: a float array to hold the data

        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnGetCalculations", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetCalculations(int StoreID,
                                                int CalculationID,
                                                float* pBuffer);


        //Definition: deletes a given store with all containing measurements from the TCS. 
        //Paramter1: storeId, store to be deleted
        //Attention: When this function is called all measurement data that is
        //only stored in the corresponding measurementstore is lost!

        //Return: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnDeleteFromStores", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeleteFromStores(int StoreID);

        // Description:
        // Initiates the transfer of a store. Call the fnStoreSize() function before this
        // call to determine the size of the output array.

        // Parameter1:

        // pBuffer – the buffer containing the store
        // format – 0 = USB bulk endpoint 0x85 (standard format), 
        //            2=USB bulk endpoint 0x85 (gaitscan2006 format)
        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnRetrieveFromStore", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int RetrieveFromStore(byte* pBuffer);

        // Enumerates the connected device indices.
        //  The parameter "devices" specifies the buffer used for populating with
        //  the device indices. This should have a size of at least MAX_DEVICES.

        //  Returns true if succeeding and false otherwise. It can fail if no
        //  device is available, in which case, probably the errno has been set
        //  appropriately.
        [DllImport(@"MELROREL.dll", EntryPoint = "fnEnumerate", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int Enumerate(int* devices);


        // Returns information about the given device (sensing device connected to USB port of the computer).
        // The parameter "index" specifies zero or high values representing linear index
        // to denote the device. This can also be obtained from the enumerate function. The
        // output parameter "type" is used to return the type of the device as defined in the
        // USB_DEVICE_TYPES structure. The output parameter "serial_number" is used to return a number
        // that is always unique. It can be used to represent the device when the index fails to
        // do that. The name parameter is fixed, it returns device specific name associated with
        // the device.        
        // Return value is true for success and false otherwise.
        [DllImport(@"MELROREL.dll", EntryPoint = "fnDeviceInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int DeviceInfo(int index,
                                            uint* type,
                                            uint* serial_number,
                                            StringBuilder name);

        /**
          Connects to the given device. The parameter "index" specifies zero or a high value
          representing linear index to denote the device. This can be obtained from
          the enumerate function described previously.

          Returns error_code<<16 if failure and zero if success.          
         */
        [DllImport(@"MELROREL.dll", EntryPoint = "fnConnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Connect(int index, string xml_path);


        // Description:Start the acquisition of analog values from the device, it returns the most recent values.
        // If the function is called with "interpolate" set to NO_INTERPOLATION (1), the size of
        // the array should be at least as big as returned by 
        // the function GetFrameSize after the connection has succeeded.
        // If the function were called with "interpolate" set to is 2 , the size of the array should be at least
        //(FrameSizeX*interpolate)*(FrameSizeY*interpolate)
        // Parameter1: a memory allocated for holding the data
        // Parameter2: interpolate, 0=no interpolation 1=interpolate 2X2
        // Return: the function returns EOF or ETIMEDOUT or 0 (success)
        [DllImport(@"MELROREL.dll", EntryPoint = "fnPreview", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Preview(float[] pBuffer, int interpolate);

        /// <summary>
        /// rotate controls the rendering order of the sensors. Useful for some plates where X and Y are reversed,
        /// const int ROTATE_NORMAL = 0;
        ///   const int ROTATE_CCW = 1;  rotate counter clockwise
        ///   const int ROTATE_CW = 2;   rotate clockwise
        ///   const int ROTATE_180 = 3;  
        ///   To be used if data looks reversed in x or y (or normal is x and y are reversed ) 
        /// </summary>
        /// <param name="pBuffer"></param>
        /// <param name="interpolate"></param>
        /// <param name="rotate">rotation angle : 0=normal,1=CCW, 2 =CW , 3=180</param>
        /// <returns></returns>
        [DllImport(@"MELROREL.dll", EntryPoint = "fnPreview", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Preview(float[] pBuffer, int interpolate, int rotate);


        // Description: To disconnect device  (If requested, send stop message also to device )
        // Return: the function returns EOF or ETIMEDOUT or 0 (success)
        [DllImport(@"MELROREL.dll", EntryPoint = "fnDisconnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Disconnect();

        // Description: To cancel an ongoing measurment
        //Note: the store cannot be shown using fnShowStore but with the use
        //                      of the function fnGetFrameMeasurementStore, for retrieving data
        // Return: the function returns EOF or ETIMEDOUT or 0 (success)
        [DllImport(@"MELROREL.dll", EntryPoint = "fnAbortMeasurement", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AbortMeasurement();


        // Description:
        // Initiates the reception of the preview frames in to a caller specified buffer.
        // It returns after the reception of the frame in to the buffer. If the implementation
        // for the API is chosen to send continuous frame data, there has to be sufficient
        // buffering available at the caller such that a frame is not lost (or is overwritten)
        // before the call to the function is being made again to retrieve the next frame (if
        // so requested).
        // Method2 :
        // go back to the system startup state (no preview either) and reset status.


        // Parameters: pBuffer – pointer to receive the preview frame
        //                            interpolate: 0 is not interpolate, 1=interpolate 2x2
        //                            timestamp - pointer to receive  microseconds time stamp ,
        //                               starting from switch on time of the unit in micro seconds.
        //                               Helpful for resolving the Timing

        // Return Value: Success of reception of the frame in to the buffer
        [DllImport(@"MELROREL.dll", EntryPoint = "fnGetFrame", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetFrame(int frame,
                                        float* pBuffer,
                                        int interpolate,
                                        double* timestamp);


        /// <summary>
        /// Description:
        // Retrieves the expected size of the measurement store returned by the function fnRetrieveFromStore.
        // The output occupies a bytes.

        // Parameter1: pointer, receiving the size of the outcoming array (in bytes)

        // Return Value: Success of operation: 0 or -1
        /// </summary>
        [DllImport(@"MELROREL.dll", EntryPoint = "fnStoreSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int StoreSize(int* storeSize);

        /// <summary>
        /// Description:
        // Copies a complete measurementstore to the specified StoreID.
        // It automatically updates or starts the calculations given in the
        // protocol variable.

        // Parameter1: pBuffer –the buffer containing the measurement store
        // Parameter2: StoreID –pointer to an int, 
        //              receiving the requested measurementstore ID, (0<=StoreID<=65535/0xFFFF). 
        // Parameter3:
        // Calculation_ID - requested calculation, see fnGetCalculations
        // An calculation_ID is based ona measurement type (measurement , gaitscan walking,
        // gaitscan initial contact , plates
        // NetworkCalc_ID = 0
        // NetworkWalking_ID = 12
        // NetworkGaitScanWalking_ID = 4
        // NetworkGaitScanInitialContact_ID = 3
        // NetworkPlate_ID = 14
        // (ex: for walking , Calculation_ID = NetworkWalking_ID )
        
        // PlateSize- Size of plate in INT range 3 - 36 foot Scale (e.g. 12 means 12*11.9999 mm)
        // interp - interpolation factor e.g. interp =2 will interpolate so that a 24*16 sensors will be 48*32
        // Return Value: Success of operation: 0 or -1
        /// </summary>
        [DllImport(@"MELROREL.dll", EntryPoint = "fnLoadIntoMeasurementStore", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int LoadIntoMeasurementStore(byte* pBuffer,
                                                       int* StoreID,
                                                       int Protocol,
                                                       int FootSize,
                                                       int interp);

        //Defintion:is used to transform the measurements in the measurementstores to measurementstores .
        // Paramter1: storeId, ID of the measurement store to be saved. 
        //Attention: When this function is called all measurement data that is
        //only stored in the corresponding measurementstore is lost!

        //Return: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnStoreFromMeasurements", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StoreFromMeasurements(int StoreID);

        //Description: deletes all measurements that are not stored in measurementstores .		
        //Attention: When this function is called all measurement data that is
        //only stored in the corresponding measurementstore is lost!
        //Return: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnDeleteAllMeasurementsFromStores", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeleteAllMeasurementsFromStores();


        // Description:Query id of latest measurement in store
        // Parameters : 
        // StoreID :Measurement ID of the latest measurement, 
        // or –1 if no measurement is present in the InStore
        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnLatestStoreID", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int LatestStoreID(int* StoreID);

        //Description:
        // Gets all measurement IDs currently present in the store. Call the fnEnumerate() function
        // before this call to determine the size of the output array. 
        // The array is sorted by the age of the corresponding measurements so that the first 
        // element contains the youngest measurement ID

        // output Parameters: StoreIDs –the pre-allocated array of 
        // int elements to contain all the measurement IDs
        // Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnAllPresentStoreIDs", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int AllPresentStoreIDs(int* StoreIDs);

        //Description: decrypts a given buffer and store in a given output buffer ////
        //// Input is data buffer, length , password and  length /////
        //// Output is a cstring holding the ascii text ////
        //// Return:index of first invalid char in input text, 
        ////             a return value of 0 means that the decryption succeeded,

        //// Return Value: Success of operation: 0 or -1
        [DllImport(@"MELROREL.dll", EntryPoint = "fnDecrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int Decrypt(byte* dataIn,          // encrypted data from customer/end user
                                                  int lengthDataIn,      // length of data
                                                  byte* password,        // one time password calulated using timestamp on dongle and shared key
                                                  int lengthPassword,    // length of password
                                                  StringBuilder dataOut);


        // Description: Is the system inthe process of Acquisitioning
        // Returns 1 if acquisition taking place else 0
        [DllImport(@"MELROREL.dll", EntryPoint = "fnAcquisitionInProgress", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AcquisitionInProgress();
    }
}
