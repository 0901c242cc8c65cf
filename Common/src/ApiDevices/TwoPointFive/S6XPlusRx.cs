/*
 * Sets the inherited fields for a GARDAVEX headset in its constructor and overrides the manifest
 * name. Its field set matches the other GARDAVEX headsets here. It differs from them in ids,
 * product strings and the transmitters it groups with.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6XPlusRx	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XPlusRx( )
		{
			applicationId		=	66 ;
			// 8688 is the lowest bootloader id among these classes.
			bootloaderId		=	8688 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XPlusRx" ;
			releaseDeviceNameString			=	"S6XPlusRx - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			mi					=	"COL01" ;

			// 321 is S6XPlusTx, whose own list holds this class's 66.
			groupedDeviceIds	=	new int[]
									{
										321,
										65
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
			get	{ return "S6XPlusRxproductionsettings.manifest" ; }
		}
	}
}
