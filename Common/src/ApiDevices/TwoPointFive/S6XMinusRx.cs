/*
 * Sets the inherited fields for a GARDAVEX headset in its constructor and overrides the manifest
 * name. Unlike the PIC32 entries, it sets no boot estimate, settings address or defaults check, so
 * those keep whatever the base assigns. Its grouped ids name two transmitter classes, and both
 * list 68 back.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	/// <summary>
	/// Xbox headset on an GARDAVEX chip. Its application id of 68 sits far below its bootloader id.
	/// </summary>
	public	class	S6XMinusRx	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6XMinusRx( )
		{
			applicationId		=	68 ;
			// This differs from 8695, the bootloader id shared by its two transmitters.
			bootloaderId		=	8694 ;

			mcuType				=	McuType.GARDAVEX ;
			usbType				=	USBType.HID ;

			productString					=	"S6XMinusRx" ;
			releaseDeviceNameString			=	"S6XMinusRx - Stealth 600 Gen 2 for XBox" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			lgColor							=	LogoColor.Green ;

			hasCNX	=	false ;

			hasEEProm				=	false ;

			eraseMcuFlashDelayMs	=	15000 ;

			// The headsets here use "COL01". S6XMinusTx_HID uses "MI_03&COL01", and S6XMinusTx_GIP
			// leaves mi unset.
			mi					=	"COL01" ;

			// 322 is S6XMinusTx_HID and 67 is S6XMinusTx_GIP.
			groupedDeviceIds	=	new int[]
									{
										322,
										67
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
			// The file name is the product string followed by "productionsettings.manifest".
			get	{ return "S6XMinusRxproductionsettings.manifest" ; }
		}
	}
}
