// Stand-in for the Batch plugin (Batch): its configuration, failure reasons and offers.
using System.Collections.Generic;

namespace Batch
{
	public class Config
	{
		public string IOSAPIKey;
		public string AndroidAPIKey;
	}

	public enum FailReason { NETWORK_ERROR, UNEXPECTED_ERROR }

	public class Offer
	{
		public List<Feature> Features = new List<Feature>();
		public List<Resource> Resources = new List<Resource>();
	}

	public class Feature
	{
		public string Reference;
		public string Value;
	}

	public class Resource
	{
		public string Reference;
		public int Quantity;
	}
}
