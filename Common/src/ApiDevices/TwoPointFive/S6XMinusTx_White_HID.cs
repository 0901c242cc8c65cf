/*
 * Sets the inherited fields for a white GARDAVEX transmitter in its constructor and overrides the
 * manifest name. It mirrors S6XMinusTx_White_GIP except for the application id and the product
 * strings. It pairs with the same white headset.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XMinusTx_White_HID	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XMinusTx_White_HID( )
		{
			applicationId		=	75 ;
			// 8708 is also used by S6XMinusTx_White_GIP. 75 is the distinguishing application id.
			bootloaderId		=	8708 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XMinusTx_White_HID" ;
			releaseDeviceNameString			=	"S6XMinusTx_White_HID - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			// 73 is S6XMinusRx_White, which lists 75 first among its grouped ids.
			groupedDeviceIds	=	new int[]
									{
										73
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
			get	{ return "S6XMinusTx_White_HIDproductionsettings.manifest" ; }
		}
	}
}
