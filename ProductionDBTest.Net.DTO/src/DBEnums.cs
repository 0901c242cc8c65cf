/*
 * Groups the numbered enumerations used for manufacturers, test stations and pass/fail reports.
 */
namespace ProductionDBTest.Net.DTO {
	public class DBEnums
	{
		public enum Manufacturer {TB=1, TT=2, FCON=3, INN=4};
		public enum TestStationName {ProgrammingTool=1, ButtonTool=2, FactoryDefaultsTool=3, ListeningTestTool=4, TestCommonUT=5};
		/// <summary>
		/// FailReport is 0 and PassReport is 1, the same values PassFailReportIdentifiers uses.
		/// </summary>
		public enum TrackingPassFailReportID { PassReport=1, FailReport=0 };
	}
}
