// Alsanor framework stand-in: the stored data record of the SBS services (a format version and a JSON string).
namespace Alsanor.Services.Core.Data
{
	public interface ISbsData
	{
		int FormatVersion { get; set; }
		string Data { get; set; }
	}

	public class SbsRichData : ISbsData
	{
		public int FormatVersion { get; set; }
		public string Data { get; set; }

		public SbsRichData(string data, int formatVersion)
		{
			Data = data;
			FormatVersion = formatVersion;
		}
	}
}
