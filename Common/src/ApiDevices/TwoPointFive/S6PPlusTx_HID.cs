/*
 * Describes one PIC32 transmitter variant to the shared adapter base by setting inherited fields
 * in the constructor. It matches S6PPlusTx_PS field for field except for its application id and
 * product strings. Both classes return the same manifest name.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6PPlusTx_HID	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6PPlusTx_HID( )
		{
			applicationId		=	8713 ;
			// 8711 is also the bootloader id of S6PPlusTx_PS. Only the application ids (8713 here,
			// 8712 there) tell the two apart.
			bootloaderId		=	8711 ;

			mcuType				=	McuType.PIC32 ;
			usbType				=	USBType.HID ;

			productString					=	"S6PPlusTx_HID" ;
			releaseDeviceNameString			=	"S6PPlusTx_HID - Stealth 600 Gen 2 for Playstation Transmitter" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Blue ;

			hasCNX	=	false ;

			hasEEProm				=	false ;
			hasSettings				=	true ;
			// Same address as S6PPlusRx and S6PPlusTx_PS.
			settingAddress			=	0x9D03F800u ;

			hasDeviceDefaultsCheck	=	true ;

			// 15 s, three times the 5 s used by the headset it pairs with.
			eraseMcuFlashDelayMs	=	15000 ;
			estimatedBootTimeMillis	=	6000 ;

			buttonImageName	=	"S6PPlusTx_HID.png" ;

			// 8715 is S6PPlusRx, whose own list names this class's 8713.
			groupedDeviceIds	=	new int[]
									{
										8715
									} ;

			// S6PPlusRx leaves mi unset; both PIC32 transmitters set it.
			mi					=	"MI_00" ;

			buttons				=	new CommonDeviceButton[]
										{
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_1, new Rect( 0.2, 0.4, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_2, new Rect( 0.2, 0.2, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_3, new Rect( 0.4, 0.6, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_4, new Rect( 0.4, 0.2, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_5, new Rect( 0.4, 0.4, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_6, new Rect( 0.2, 0.6, 0.1, 0.05 ) )
										} ;
		}

		/// <summary>
		/// S6PPlusTx_PS returns this exact string too.
		/// </summary>
		public	override	string	DefaultManifestName
		{
			get	{ return "SIXPPLUS_TXproductionsettings.manifest" ; }
		}
	}
}
