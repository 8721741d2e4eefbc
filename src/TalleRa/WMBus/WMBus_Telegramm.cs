/*
 * Keeps one received wireless M-Bus telegram and turns its bytes into hex strings for display.
 * setHeaderData stores the header, reverses the first four address bytes, stamps the time and
 * fills the string properties through updateDataHeaderData, which asks MBusHelpClass for the
 * manufacturer. setTelegrammData then stores the payload, turns its last byte (and optionally the
 * second-to-last) into RSSI text, and reads long-header fields from the first eight bytes.
 * setHeaderData must run first, because the long-header check reads CI; while CI is null it
 * matches no case, so the payload counts as short header.
 */
using System;
using TalleRa.ES_Device_Communication;


namespace TalleRa.WMBus
{
	public class WMBus_Telegramm{
		
		//Header
		byte LENGTH;
		byte C_FIELD;
		byte M_FIELD_1;
		byte M_FIELD_2;
		byte A_FIELD_1;
		byte A_FIELD_2;
		byte A_FIELD_3;
		byte A_FIELD_4;
		byte A_FIELD_5;
		byte A_FIELD_6;
		byte CI_FIELD;

		byte[] data = null;
		
		MBusHelpClass mbushelpClass;

		//Meter RSSI
		public string RSSI{get;set;}
		public string RSSI_Meter{get;set;}

		public DateTime timeStamp{get;set;}
		public string timeStampFull{get;set;}
		public string telegrammLength{get;set;}
		public string C{get;set;}
		public string ManufacturerShort{get;set;}
		public string Manufacturer{get;set;}
		public string Address{get;set;}
		public string Version{get;set;}
		public string DeviceType{get;set;}
		public string CI{get;set;}

		public string adress_long_header{get;set;}
		public string manufacturer_long_header{get;set;}
		public string version_long_header{get;set;}
		public string medium_long_header{get;set;}
		
		public byte[] telegrammData{get;set;}

		/// <summary>
		/// Selector values for the RSSI formula in setTelegrammData; a deviceType of 0 also makes
		/// updateDataHeaderData subtract one from the length.
		/// </summary>
		public static int calcRSSIAMBER = 0;
		public static int calcRSSIMBT1BLUE = 1;
		public static int calcRSSIMADDALENA = 2;
		public static int calcRSSIINNOTAS = 3;

		public enum telegram_header_length{short_header,long_header}

		/// <summary>
		/// The helper is kept for manufacturer lookups. RSSI_Meter stays "undefiniert" unless a
		/// meter RSSI byte is processed.
		/// </summary>
		public WMBus_Telegramm (MBusHelpClass mbushelpClass){
			RSSI_Meter = "undefiniert";
			
			this.mbushelpClass =mbushelpClass;
		}
		
		

		public void setHeaderData(byte length,byte c_field,byte m_field_1,byte m_field_2, byte a_field_1,byte a_field_2,byte a_field_3,
					  byte a_field_4,byte a_field_5,byte a_field_6,byte ci_field,int deviceType)
		{
			setDateTime(DateTime.Now, false);
			LENGTH = length;
			C_FIELD = c_field;
			M_FIELD_1 = m_field_1;
			M_FIELD_2 = m_field_2;

			// Address bytes 1 to 4 are stored in reverse, so Address prints the last received byte
			// first. For example, a_field_1..4 = 0x78, 0x56, 0x34, 0x12 gives "12345678".
			A_FIELD_1 = a_field_4;
			A_FIELD_2 = a_field_3;
			A_FIELD_3 = a_field_2;
			A_FIELD_4 = a_field_1;
			A_FIELD_5 = a_field_5;
			A_FIELD_6 = a_field_6;
			CI_FIELD = ci_field;
			updateDataHeaderData(deviceType);
		}

		public byte[] getMField(){
			byte[] mField =  new byte[2];

			mField[0] = M_FIELD_1;
			mField[1] = M_FIELD_2;
			return mField;
		}

		/// <summary>
		/// Returns a new array on each call, with the first four bytes in the reversed stored order
		/// rather than the order passed in.
		/// </summary>
		public byte[] getAField(){

			byte[] aField = new byte[6];
			aField[0] =  A_FIELD_1;
			aField[1] =  A_FIELD_2;
			aField[2] =  A_FIELD_3;
			aField[3] =  A_FIELD_4;
			aField[4] =  A_FIELD_5;
			aField[5] =  A_FIELD_6;

			return  aField;
		}

		/// <summary>
		/// Returns the same array reference given to setTelegrammData, so later changes by the
		/// caller show here.
		/// </summary>
		public byte[] getTelegrammData(){
			return data;
		}
		
		public void setTelegrammData(byte[] data,int calcRSSIState,bool calcRSSIMeter){
			this.data = data;

			// The last byte is read as the receiver RSSI; an unknown calcRSSIState leaves RSSI at
			// its previous value.
			if(data != null && data.Length >= 1){
				if(calcRSSIState == WMBus_Telegramm.calcRSSIAMBER){
					calcRSSIAmbe(data[data.Length-1]); 
				}else if(calcRSSIState == WMBus_Telegramm.calcRSSIMBT1BLUE){
					calcRSSIMBT1BLU(data[data.Length -1]);
				}else if(calcRSSIState == WMBus_Telegramm.calcRSSIMADDALENA){
					calcRSSIMADDA(data[data.Length-1]);
				}else if(calcRSSIState == WMBus_Telegramm.calcRSSIINNOTAS){
					calcRSSIINNOTA(data[data.Length -1]);
				}
			}
			//check if Meter sends Signal strength
			if(calcRSSIMeter == true && data != null && data.Length >= 2){
				this.calcRSSIMeter(data[data.Length-2]);
			}



			//Check for long Header
			if(data != null && data.Length >= 8){
				
				// Payloads shorter than eight bytes skip this block, so the long-header fields
				// keep whatever an earlier call set. In a long header, the reversed address sits
				// at indexes 0 to 3, followed by the manufacturer, version and medium at indexes 4
				// to 7.
				telegram_header_length len= get_CI_TelegramHeaderLength();
				if(len == telegram_header_length.long_header){
					
					adress_long_header =  data[3].ToString("X2") + data[2].ToString("X2")  +
										data[1].ToString("X2") + data[0].ToString("X2");
					
					manufacturer_long_header = mbushelpClass.getManufactureCode(data[4],data[5]);
					version_long_header = data[6].ToString("X2");
					medium_long_header = data[7].ToString("X2");
				}else{
					adress_long_header ="";
					manufacturer_long_header ="";
					version_long_header ="";
					medium_long_header ="";
				}
				
				
			}
		}

		/// <summary>
		/// Uses the current culture's default format. Unless noMillisecond is true, the
		/// milliseconds are appended as three digits after a comma, so 5 ms gives ",005".
		/// </summary>
		public void setDateTime(DateTime dateTime,bool noMillisecond)
		{
			timeStamp = dateTime;
			if(noMillisecond == true){
				timeStampFull = dateTime.ToString();
			}else{
				timeStampFull = dateTime.ToString() + ","+string.Format("{0:000}",dateTime.Millisecond);
			}
		}
		
		
		/// <summary>
		/// Treats the byte as signed, halves it and subtracts 74. So 64 gives 32 - 74 = -42 dbm and
		/// 200 gives (200 - 256) / 2 - 74 = -102 dbm. Integer division truncates toward zero, so
		/// 201 gives -101 dbm.
		/// </summary>
		private void calcRSSIAmbe(byte rssi)
		{
			//Signal	RXMOD [dec] 	RXMOD [Hex] 	RSSI Offset 	Equivalent RSSI
			//Level 0	0-127 dec	    00-7F Hex  	 -74 dBm	        -74 dBm to -9.5 dBm
			//Level 1	128-255 dec	    80-FF Hex   	 -74 dBm	        -136 dBm to -75.5 dBm

			int rssi_int = Convert.ToInt32(rssi);
			int offset = 74;
			if(rssi_int < 128){
				RSSI = ((rssi_int/2) - offset)+" dbm";
			}else if(rssi_int >= 128){
				RSSI = (((rssi_int-256)/2) - offset)+" dbm";
			}else{
				RSSI = "undefiniert";
			}
		}
		
		
		/// <summary>
		/// Same formula as calcRSSIAmbe, but the result goes to RSSI_Meter.
		/// </summary>
		private void calcRSSIMeter(byte rssi)
		{
			//Signal	RXMOD [dec] 	RXMOD [Hex] 	RSSI Offset 	Equivalent RSSI
			//Level 0	0-127 dec	    00-7F Hex  	 -74 dBm	        -74 dBm to -9.5 dBm
			//Level 1	128-255 dec	    80-FF Hex   	 -74 dBm	        -136 dBm to -75.5 dBm

			int rssi_int = Convert.ToInt32(rssi);
			int offset = 74;
			if(rssi_int < 128){
				this.RSSI_Meter = ((rssi_int/2) - offset)+" dbm";
			}else if(rssi_int >= 128){
				this.RSSI_Meter = (((rssi_int-256)/2) - offset)+" dbm";
			}else{
				this.RSSI_Meter = "undefiniert";
			}
		}
		/// <summary>
		/// Adds the raw byte to -98, so 50 gives -48 dbm.
		/// </summary>
		private void calcRSSIMBT1BLU(byte rssi)
		{
			//((byte -98)
			this.RSSI = (-98 +rssi)+" dbm";
		}

		/// <summary>
		/// Scales the byte by 2.56: 50 gives 128.0, then (128 - 230) * 0.566 ≈ -57.7, which rounds
		/// to -58 dbm. Bytes of 90 or more exceed 230 and give 0 dbm; bytes of 7 or less fall below
		/// 18 and give -121 dbm.
		/// </summary>
		private void calcRSSIMADDA(byte rssi)
		{
			int rssi_bit2 = rssi;

			double rssidbl=256.0 * rssi_bit2/100.0;

			double temp =  0.0;
			if (rssidbl > 230.0)
				temp = 0.0;
			else if (rssidbl < 18.0)
				temp = (0.0 - 121.0);
			else
				temp = (rssidbl-230.0) * 0.56603773584905660377358490566038;


			// Math.Round without a mode rounds halves to the even neighbour.
			temp = Math.Round(temp, 0);
		
			RSSI = temp +" dbm";
		}
		/// <summary>
		/// Negates and halves with truncation, so 151 gives -75 dbm.
		/// </summary>
		private void calcRSSIINNOTA(byte rssi)
		{
			int rssi_int = ((rssi*-1)/2);

			RSSI = rssi_int +" dbm";
		}




	
		/// <summary>
		/// C and CI use "X" without a width, so values below 0x10 get one digit; for example, 0x07
		/// becomes "7". Address, Version and DeviceType use "X2".
		/// </summary>
		private void updateDataHeaderData(int deviceType){

			if(deviceType == WMBus_Telegramm.calcRSSIAMBER){
				telegrammLength = (this.LENGTH-1)+"";
			}else{
				telegrammLength = this.LENGTH+"";
			}
			this.C = ""+String.Format("{0:X}",this.C_FIELD);
			this.ManufacturerShort = mbushelpClass.getManufactureCode(this.M_FIELD_1,this.M_FIELD_2);
			this.Manufacturer = mbushelpClass.getManufacturerText(this.ManufacturerShort);
			this.Address =  this.A_FIELD_1.ToString("X2") + this.A_FIELD_2.ToString("X2")  +
							this.A_FIELD_3.ToString("X2") + this.A_FIELD_4.ToString("X2");
			this.Version =  this.A_FIELD_5.ToString("X2");
			this.DeviceType = this.A_FIELD_6.ToString("X2"); 
			
			this.CI = ""+String.Format("{0:X}",this.CI_FIELD); 
			
		}

		/// <summary>
		/// CI 6A, 7A or 7B means a short header, and 6B, 72 or 73 means a long one; any other
		/// value, including null, falls back to short. The uppercase "X" formatting matches these
		/// cases.
		/// </summary>
		public WMBus_Telegramm.telegram_header_length get_CI_TelegramHeaderLength(){

			telegram_header_length tmp = telegram_header_length.short_header;
			
			switch (CI)
			{
			case "6A":
			case "7A":
			case "7B":
				tmp = telegram_header_length.short_header;
				break;
				
			case "6B":
			case "72":
			case "73":
				tmp = telegram_header_length.long_header;
				break;
			}
			return tmp;
		}
	}




}
