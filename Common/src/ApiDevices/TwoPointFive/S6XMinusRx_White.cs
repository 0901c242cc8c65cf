/*
 * Sets the inherited fields for a GARDAVEX headset variant in its constructor and overrides the
 * manifest name. Its grouped ids name the two white transmitter classes, and each of those lists
 * 73 back. The product strings carry a suffix that the class name lacks.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XMinusRx_White	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XMinusRx_White( )
		{
			// Application id 73 and bootloader id 8706 are not shared with any other class here.
			applicationId		=	73 ;
			bootloaderId		=	8706 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			// The product string ends in "_1050mAh" while the class name does not. The manifest
			// name below follows the product string.
			productString					=	"S6XMinusRx_White_1050mAh" ;
			releaseDeviceNameString			=	"S6XMinusRx_White_1050mAh - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			mi					=	"COL01" ;

			// 75 is S6XMinusTx_White_HID and 76 is S6XMinusTx_White_GIP.
			groupedDeviceIds	=	new int[]
									{
										75,
										76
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
			get	{ return "S6XMinusRx_White_1050mAhproductionsettings.manifest" ; }
		}
	}
}
