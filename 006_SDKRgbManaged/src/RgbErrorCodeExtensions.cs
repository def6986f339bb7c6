/*
 * Turns native result codes into exceptions: zero is success, and any other value throws
 * RgbComponentException carrying the numeric code and sender. Codes that arrive as uint are mapped
 * onto RgbErrorCode by parsing their decimal text.
 */
namespace SDK.RgbManaged
{
	public static class RgbErrorCodeExtensions
	{
		public static void ThrowIfError(this RgbErrorCode value, string sender)
		{
			if (value.IsError())
			{
				throw new RgbComponentException((int)value, sender, value.ToString());
			}
		}

		public static void ThrowIfError(this uint value, string sender)
		{
			var errorCode = System.Enum.Parse(typeof(RgbErrorCode), value.ToString());
			if (errorCode != null && value != 0)
				throw new RgbComponentException((int)errorCode, sender, value.ToString());
		}

		public static void ThrowIfError(this RgbErrorCode value, string sender, string message = "")
		{
			if (value.IsError())
			{
				throw new RgbComponentException((int)value, sender, message);
			}
		}

		public static bool IsError(this RgbErrorCode value)
		{
			return (int)value != 0;
		}

		public static RgbErrorCode ConvertToErrorCode(this uint error)
		{
			RgbErrorCode rgbErrorCode;

			// A numeric string parses even to an undefined enum value, so RGB_ERROR_BASE is used
			// only when parsing itself fails.
			if (!System.Enum.TryParse(error.ToString(), out rgbErrorCode))
			{
				rgbErrorCode = RgbErrorCode.RGB_ERROR_BASE;
			}

			return rgbErrorCode;
		}
	}
}
