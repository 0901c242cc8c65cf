/*
 * Sets the inherited fields for a white GARDAVEX transmitter in its constructor and overrides the
 * manifest name. It pairs with the white headset, application id 73. It shares its bootloader id
 * with S6XMinusTx_White_HID and leaves mi unset, like that class.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XMinusTx_White_GIP	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XMinusTx_White_GIP( )
		{
			applicationId		=	76 ;
			// 8708 is also the bootloader id of S6XMinusTx_White_HID. The application ids 76 and
			// 75 separate them.
			bootloaderId		=	8708 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XMinusTx_White_GIP" ;
			releaseDeviceNameString			=	"S6XMinusTx_White_GIP - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			// Erase delay of 15000 ms, the same as every other GARDAVEX entry.
			eraseMcuFlashDelayMs	=	15000 ;

			// 73 is S6XMinusRx_White, which lists 76 as its second grouped id.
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
			// Each variant has its own manifest name, though the two white transmitters share a
			// bootloader.
			get	{ return "S6XMinusTx_White_GIPproductionsettings.manifest" ; }
		}
	}
}
