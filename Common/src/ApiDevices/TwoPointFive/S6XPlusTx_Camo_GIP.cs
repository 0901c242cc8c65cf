/*
 * Sets the inherited fields for a camo GARDAVEX transmitter in its constructor and overrides the
 * manifest name. It pairs with S6XPlusRx_Camo and, like the other GIP transmitters, leaves mi
 * unset.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusTx_Camo_GIP	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusTx_Camo_GIP( )
		{
			applicationId		=	72 ;
			// 8705 is one above the camo headset's bootloader id 8704.
			bootloaderId		=	8705 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusTx_Camo_GIP" ;
			releaseDeviceNameString			=	"S6XPlusTx_Camo_GIP - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			// 70 is S6XPlusRx_Camo, which lists 72 as its second grouped id.
			groupedDeviceIds	=	new int[]
									{
										70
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
			get	{ return "S6XPlusTx_Camo_GIPproductionsettings.manifest" ; }
		}
	}
}
