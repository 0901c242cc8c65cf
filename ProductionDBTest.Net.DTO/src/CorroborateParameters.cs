/*
 * Carries an application id and device id as a parameter object.
 */
using System;

namespace ProductionDBTest.Net.DTO {
	public class CorroborateParameters {
		public string ApplicationId { get; set; }
		public string DeviceId { get; set; }

		public CorroborateParameters() {}
	}
}
