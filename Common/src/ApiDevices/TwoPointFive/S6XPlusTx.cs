/*
 * Sets the inherited fields for a GARDAVEX transmitter in its constructor and overrides the
 * manifest name. It pairs with S6XPlusRx. It uses the same mi value as S6XMinusTx_HID.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusTx	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusTx( )
		{
			// 321 sits one below S6XMinusTx_HID's 322. The two classes differ in bootloader id
			// (8693 and 8695).
			applicationId		=	321 ;
			bootloaderId		=	8693 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusTx" ;
			releaseDeviceNameString			=	"S6XPlusTx - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			// Same value as S6XMinusTx_HID. The GIP transmitters leave mi unset.
			mi					=	"MI_03&COL01" ;

			// 66 is S6XPlusRx, which lists 321 first in its grouped ids.
			groupedDeviceIds	=	new int[]
									{
										66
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
			get	{ return "S6XPlusTxproductionsettings.manifest" ; }
		}
	}
}
