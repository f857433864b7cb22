/*
 * Carries an export failure message together with a severity level. Constructors that take no
 * severity default it to Error, and those that take one store the given value. Severity is
 * read-only after construction.
 */
namespace IxdaLio.DesktopHost
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Summary description for ImageExportException.
    /// </summary>
    [
    Description( "Image Export Exception class." )
    ]
    public class ImageExportException : Exception
        {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageExportException( string message ) : base( message )
            {
            // Constructors without a severity argument default it to Error.
            m_severity = ImageExportSeverityType.Error;
            }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageExportException( ImageExportSeverityType severity, string message ) : base( message )
            {
            m_severity = ImageExportSeverityType.Error;

            // The caller's severity replaces the Error default set just above.
            m_severity = severity;
            }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageExportException( string message, Exception inner ) : base( message, inner )
            {
            // Same default as the message-only constructor; the inner exception is kept by the
            // base class.
            m_severity = ImageExportSeverityType.Error;
            }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageExportException( ImageExportSeverityType severity, string message, Exception inner ) : base( message, inner )
            {
            m_severity = ImageExportSeverityType.Error;

            m_severity = severity;
            }

        /// <summary>
        /// The severity for the exception.
        /// </summary>
        [
        Description( "The severity for the exception." )
        ]
        public ImageExportSeverityType Severity
            {
            // Read-only, so the severity cannot change while the exception propagates.
            get { return m_severity; }
            }
        /// <summary>
        /// The severity for the exception.
        /// </summary>
        [
        Description( "The severity for the exception." )
        ]
        private ImageExportSeverityType m_severity;
        }
    }
