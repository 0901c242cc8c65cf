/*
 * Sets the inherited fields for a GARDAVEX headset variant in its constructor and overrides the
 * manifest name. Its assignments follow S6XPlusRx except for the ids, the product strings and the
 * grouped transmitter ids.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusRx_Teal	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusRx_Teal( )
		{
			// The ids sit two apart (8737, 8735), where most pairs in the 87xx range sit one
			// apart.
			applicationId		=	8737 ;
			bootloaderId		=	8735 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusRx_Teal" ;
			releaseDeviceNameString			=	"S6XPlusRx_Teal - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			// Green, like every GARDAVEX class here except S6XPlusRx_Red.
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			mi					=	"COL01" ;

			// Two grouped ids, as on the other GARDAVEX headsets.
			groupedDeviceIds	=	new int[]
									{
										8739,
										8740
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
			get	{ return "S6XPlusRx_Tealproductionsettings.manifest" ; }
		}
	}
}
