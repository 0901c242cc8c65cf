/*
 * Describes a PIC32 headset model to the shared adapter base. The constructor assigns inherited
 * fields, and the override supplies its manifest file name. It is the only headset here that turns
 * on hasSettings with a settingAddress. Its groupedDeviceIds name two transmitter classes, and
 * each of those lists this model's 8715 back.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6PPlusRx	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6PPlusRx( )
		{
			applicationId		=	8715 ;
			bootloaderId		=	8714 ;

			mcuType				=	McuType.PIC32 ;
			usbType				=	USBType.HID ;

			productString					=	"S6PPlusRx" ;
			releaseDeviceNameString			=	"S6PPlusRx - Stealth 600 Gen 2 for Playstation Headset" ;
			deviceClass						=	CommonDeviceClass.Headset ;
			lgColor							=	LogoColor.Blue ;

			hasCNX	=	false ;

			hasEEProm				=	false ;
			hasSettings				=	true ;
			// Both PIC32 transmitters use the same address. 0x9D03F800 is 0x800 (2048) bytes below
			// 0x9D040000.
			settingAddress			=	0x9D03F800u ;

			hasDeviceDefaultsCheck	=	true ;

			// The 5 s erase is a third of the 15 s its paired transmitters use. The 6 s boot
			// estimate matches theirs.
			eraseMcuFlashDelayMs	=	5000 ;
			estimatedBootTimeMillis	=	6000 ;

			buttonImageName	=	"S6PPlusRx.png" ;

			// 8713 is S6PPlusTx_HID and 8712 is S6PPlusTx_PS.
			groupedDeviceIds	=	new int[]
									{
										8713,
										8712
									} ;

			// Six bit positions, with the same Rect layout used by every GARDAVEX model in this
			// document.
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
			get	{ return "SIXPPLUS_RXproductionsettings.manifest" ; }
		}
	}
}
