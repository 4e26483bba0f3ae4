using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using plog = Lorvolin.LoggerIF;
using stdole;

namespace Lorvolin.CA.OutlookIntegration2007.AddIn
{
	/// <summary>
	/// This class is a way to access the AxHost class's conversion functionality. We just use it as a 
	/// way to implement picture conversion static methods.
	/// </summary>
	public class IPictureDispConverter : AxHost
	{
		/// <summary>
		/// AxHost is only subclassed so the protected static conversion can be reached; null is
		/// passed because no ActiveX control is hosted.
		/// </summary>
		public IPictureDispConverter() : base( null )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
		}

		/// <summary>
		/// Converts an Image instance to an stdole.IPictureDisp COM instance
		/// </summary>
		public static IPictureDisp GetIPictureDispFromPicture( Image image )
		{
			plog::DebugLog.Instance.Enter( MethodInfo.GetCurrentMethod() );
			try
			{
				if ( image != null )
				{
					// The conversion returns an OLE picture object that Office command buttons can
					// use as their picture.
					object proxy = AxHost.GetIPictureDispFromPicture( image );
					
					if ( proxy != null )
					{
						plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
						return (IPictureDisp)proxy;
					}
				}
			}
			catch ( Exception e )
			{
				// Errors are logged rather than thrown, so callers get null for a failed
				// conversion, the same result as for a null image.
				plog::ErrorLog.Instance.Error( MethodInfo.GetCurrentMethod(), e.Message, e );
			}
			plog::DebugLog.Instance.Exit( MethodInfo.GetCurrentMethod() );
			return null;
		}
	}
}
