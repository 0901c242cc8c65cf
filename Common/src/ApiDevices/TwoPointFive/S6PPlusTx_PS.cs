/*
 * Describes the second PIC32 transmitter variant to the shared adapter base. The constructor fills
 * the same inherited fields as S6PPlusTx_HID with the same values, except for the application id
 * and the product strings. The overridden manifest name matches that class as well.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6PPlusTx_PS	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6PPlusTx_PS( )
		{
			applicationId		=	8712 ;
			// This bootloader id is shared with S6PPlusTx_HID. The application id 8712 is what
			// distinguishes this variant.
			bootloaderId		=	8711 ;

			mcuType				=	McuType.PIC32 ;
			usbType				=	USBType.HID ;

			productString					=	"S6PPlusTx_PS" ;
			releaseDeviceNameString			=	"S6PPlusTx_PS - Stealth 600 Gen 2 for Playstation Transmitter" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Blue ;

			hasCNX	=	false ;

			hasEEProm				=	false ;
			hasSettings				=	true ;
			// Same settings address as the paired headset S6PPlusRx.
			settingAddress			=	0x9D03F800u ;

			hasDeviceDefaultsCheck	=	true ;

			// 15000 ms erase and 6000 ms boot estimate, as on S6PPlusTx_HID.
			eraseMcuFlashDelayMs	=	15000 ;
			estimatedBootTimeMillis	=	6000 ;

			buttonImageName	=	"S6PPlusTx_PS.png" ;

			// 8715 is S6PPlusRx, which lists 8712 among its grouped ids.
			groupedDeviceIds	=	new int[]
									{
										8715
									} ;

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
		/// Not unique to this class; S6PPlusTx_HID returns the same file name.
		/// </summary>
		public	override	string	DefaultManifestName
		{
			get	{ return "SIXPPLUS_TXproductionsettings.manifest" ; }
		}
	}
}
