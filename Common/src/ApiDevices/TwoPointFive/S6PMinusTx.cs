/*
 * Describes one PIC32 transmitter model to the shared adapter base. The constructor only assigns
 * inherited fields: USB ids, timings, display strings, the picture and button layout, and the ids
 * of the models it pairs with. The one override returns this model's manifest file name.
 */
using System.Windows ;

namespace Common.ApiDevices.TwoPointFive
{
	public	class	S6PMinusTx	:	GenTwoPointFiveAdapter
	{
		//	---	Meta Data	---
		public												S6PMinusTx( )
		{
			// The two ids sit one apart. The groupedDeviceIds lists in these files hold
			// application ids, never bootloader ids.
			applicationId		=	8717 ;
			bootloaderId		=	8716 ;

			mcuType				=	McuType.PIC32 ;
			usbType				=	USBType.HID ;

			productString					=	"S6PMinusTx" ;
			releaseDeviceNameString			=	"S6PMinusTx - Stealth 600 Gen 2 for Playstation Transmitter" ;
			deviceClass						=	CommonDeviceClass.Transmitter ;
			lgColor							=	LogoColor.Blue ;

			hasEEProm				=	false ;

			hasBluetooth			=	false ;

			// Two seconds. This is the shortest boot estimate here; the other PIC32 models use
			// 6000.
			estimatedBootTimeMillis	=	2000 ;

			mi					=	"MI_00" ;
			hasDeviceDefaultsCheck	=	true ;

			// Five seconds, the same as the PIC32 headset. The PIC32 transmitters that keep
			// settings wait 15000.
			eraseMcuFlashDelayMs	=	5000 ;

			// No other model in these files sets requireNewAppVersion.
			requireNewAppVersion	=	true ;
			
			buttonImageName	=	"S6PMinusTx.png" ;

			// Nine bit positions, Bit_1 to Bit_9. Every other model here lists six. Each WPF Rect
			// is given as x, y, width, height, and all are 0.1 by 0.05.
			buttons				=	new CommonDeviceButton[]
										{
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_1, new Rect( 0.38, 0.67, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_2, new Rect( 0.6, 0.55, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_3, new Rect( 0.3, 0.55, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_4, new Rect( 0.27, 0.35, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_5, new Rect( 0.25, 0.47, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_6, new Rect( 0.29, 0.2, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_7, new Rect( 0.26, 0.31, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_8, new Rect( 0.64, 0.77, 0.1, 0.05 ) ),
											new CommonDeviceButton( 2, CommonButtonBitLocation.Bit_9, new Rect( 0.78, 0.71, 0.1, 0.05 ) )
										} ;

			// 8719 is the application id of S6PMinusRx.
			groupedDeviceIds	=	new int[]
									{
										8719
									} ;
		}

		/// <summary>
		/// Returns a fixed name. It does not depend on any other field.
		/// </summary>
		public	override	string	DefaultManifestName
		{
			get	{ return "SIXPMIN_TXproductionsettings.manifest" ; }
		}
	}
}
