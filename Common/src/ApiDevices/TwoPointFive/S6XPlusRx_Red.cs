/*
 * Sets the inherited fields for a red GARDAVEX headset variant in its constructor and overrides
 * the manifest name. It is the only GARDAVEX class here whose lgColor is not Green. Otherwise its
 * assignments follow S6XPlusRx.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusRx_Red	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusRx_Red( )
		{
			applicationId		=	77 ;
			// Application id 77 and bootloader id 8709 are not shared with any class in these
			// files.
			bootloaderId		=	8709 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusRx_Red" ;
			releaseDeviceNameString			=	"S6XPlusRx_Red - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			// No other model in these files uses LogoColor.Red.
			lgColor							=	LogoColor.Red ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			mi					=	"COL01" ;

			// Two grouped ids, the same count as the other GARDAVEX headsets.
			groupedDeviceIds	=	new int[]
									{
										78,
										79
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
			get	{ return "S6XPlusRx_Redproductionsettings.manifest" ; }
		}
	}
}
