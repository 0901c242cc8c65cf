/*
 * Sets the inherited fields for a GARDAVEX headset variant in its constructor and overrides the
 * manifest name. Its assignments mirror S6XPlusRx except for the ids, the product strings and the
 * grouped transmitter ids.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusRx_Peach	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusRx_Peach( )
		{
			// Unlike most GARDAVEX models here, the application id is in the same 87xx range as
			// its bootloader id (8731, 8730).
			applicationId		=	8731 ;
			bootloaderId		=	8730 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusRx_Peach" ;
			releaseDeviceNameString			=	"S6XPlusRx_Peach - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			mi					=	"COL01" ;

			// Two grouped ids, as on every GARDAVEX headset in this document.
			groupedDeviceIds	=	new int[]
									{
										8733,
										8734
									} ;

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

		public	override	string	DefaultManifestName
		{
			// The product string plus "productionsettings.manifest".
			get	{ return "S6XPlusRx_Peachproductionsettings.manifest" ; }
		}
	}
}
