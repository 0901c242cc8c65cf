/*
 * Sets the inherited fields for a camo GARDAVEX headset in its constructor and overrides the
 * manifest name. Apart from ids, strings and grouped ids, every assignment matches S6XPlusRx. One
 * of its grouped ids belongs to S6XPlusTx_Camo_GIP, which lists 70 back.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusRx_Camo	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusRx_Camo( )
		{
			applicationId		=	70 ;
			// 8704 sits one below the 8705 used by S6XPlusTx_Camo_GIP.
			bootloaderId		=	8704 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusRx_Camo" ;
			releaseDeviceNameString			=	"S6XPlusRx_Camo - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			mi					=	"COL01" ;

			// 72 is S6XPlusTx_Camo_GIP.
			groupedDeviceIds	=	new int[]
									{
										71,
										72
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
			get	{ return "S6XPlusRx_Camoproductionsettings.manifest" ; }
		}
	}
}
