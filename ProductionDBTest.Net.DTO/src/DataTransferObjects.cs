/*
 * Defines plain data shapes for requests and responses. A generic envelope pairs an error string
 * with a payload. Parameter classes carry one station's test result and a tracking-summary query
 * over a Low–High time range. Result rows are returned in separate pass and fail lists.
 * TrackingTestReportByStatus holds the only logic, a derived integer device id kept out of JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ProductionDBTest.Net.DTO {

	/// <summary>
	/// Wraps any payload T with an Error string; both members are virtual so subclasses can
	/// override them.
	/// </summary>
	public class NetworkResponse<T>
	{
		public virtual string Error { get; set; }
		public virtual T Data { get; set; }
	}



	public class EmptyResponse {};

	public class ProductionToolDbTestParameters {
		public string ProductId { get; set; }
		public string Manufacturer { get; set;}
		public string TetStation { get; set; }
		public DateTime TimeTest { get; set; }
		public bool Status { get; set; }
	}

	public class ProductTestDataInfo {
		public string ProductId { get; set; }
		public string Manufacturer { get; set;}
		public string TetStation { get; set; }
		public DateTime TimeTest { get; set; }
		public bool Status { get; set; }
		public string Error { get; set; }
	}

	public class TrackingSummaryTestReportParametters {
        /// <summary>
        /// contains the report identifiers: 0 for fail, 1 for pass.
        /// </summary>
		public IEnumerable<int> PassFailReportIdentifiers { get; set; }
		public DateTime Low { get; set; }
		public DateTime High { get; set; }
		public string DeviceId { get; set; }
		public string Manufacturer { get; set; }
		public string TestStation { get; set; }
	}

	public class TrackingTestReportByStatus {
		public string DeviceId { get; set; }
		public DateTime? Timestamp { get; set; }
		public int Count { get; set; }
		public string Manufacturer { get; set; }
		public bool Status { get; set; }
		public string TestStation { get; set; }

		[JsonIgnore]
		public int DeviceIdAsInt {
			get {
				int deviceId = 0;

				// A null DeviceId skips parsing and yields 0.
				if (DeviceId != null) {
					try {
						deviceId = Convert.ToInt32(DeviceId);
					} catch (Exception) {
						// Decimal parsing failed, so the text is retried as hexadecimal: "42"
						// gives 42, "1A" gives 26, and text valid in neither base throws out of
						// the getter.
						deviceId = Convert.ToInt32(DeviceId, 16);
					}
				}

				return deviceId;
			}
		}
	}

	public class TrackingSummaryTestReport {
		public string Error { get; set; }
		public IEnumerable<TrackingTestReportByStatus> TestPassReport { get; set; }
		public IEnumerable<TrackingTestReportByStatus> TestFailReport { get; set; }
	}

}
