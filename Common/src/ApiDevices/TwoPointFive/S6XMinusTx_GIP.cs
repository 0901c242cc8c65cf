/*
 * Sets the inherited fields for a GARDAVEX transmitter in its constructor and overrides the
 * manifest name. It pairs with the headset whose application id is 68. It sets no mi value, unlike
 * its HID sibling, which shares the same bootloader id.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XMinusTx_GIP	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XMinusTx_GIP( )
		{
			applicationId		=	67 ;
			// 8695 is also the bootloader id of S6XMinusTx_HID. Only the application ids 67 and
			// 322 tell them apart.
			bootloaderId		=	8695 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XMinusTx_GIP" ;
			releaseDeviceNameString			=	"S6XMinusTx_GIP - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			// 68 is S6XMinusRx, which lists this class's 67.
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
			// Each GARDAVEX transmitter here has its own manifest name.
			get	{ return "S6XMinusTx_GIPproductionsettings.manifest" ; }
		}
	}
}
