/*
 * Sets the inherited fields for a GARDAVEX transmitter in its constructor and overrides the
 * manifest name. It pairs with the same headset as S6XMinusTx_GIP and shares that class's
 * bootloader id. It differs from it mainly by application id and by setting mi.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XMinusTx_HID	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XMinusTx_HID( )
		{
			// 322 is far from the GIP sibling's 67, yet both use bootloader 8695.
			applicationId		=	322 ;
			bootloaderId		=	8695 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XMinusTx_HID" ;
			releaseDeviceNameString			=	"S6XMinusTx_HID - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			// Combines an interface part and a collection part. S6XPlusTx uses the same value.
			mi					=	"MI_03&COL01" ;

			// 68 is S6XMinusRx, which lists 322 first in its own grouped ids.
			groupedDeviceIds	=	new int[]
									{
										68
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
			get	{ return "S6XMinusTx_HIDproductionsettings.manifest" ; }
		}
	}
}
