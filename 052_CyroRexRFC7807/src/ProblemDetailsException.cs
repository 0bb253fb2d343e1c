using System;
using System.Text;

namespace CyroRex.RFC7807
{
    /// <summary>
    /// An exception that holds the details of a problem.
    /// </summary>
    public class ProblemDetailsException : Exception {
        #region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified HTTP status code.
        /// </summary>
        /// <remarks>
        /// <para>Sets the <see cref="Exception.Message"/> property to a default message for the specified HTTP status code.</para>
        /// </remarks>
        public ProblemDetailsException(int statusCode) : this(new StatusCodeProblemDetails(statusCode)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified <paramref name="message"/> and HTTP status code.
        /// </summary>
        public ProblemDetailsException(string message, int statusCode) : this(message, new StatusCodeProblemDetails(statusCode)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified HTTP status code and inner exception.
        /// </summary>
        /// <remarks>
        /// <para>Sets the <see cref="Exception.Message"/> property to a default message for the specified HTTP status code.</para>
        /// </remarks>
        public ProblemDetailsException(int statusCode, Exception innerException) : this(new StatusCodeProblemDetails(statusCode), innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified <paramref name="message"/> and HTTP status code, and the inner exception.
        /// </summary>
        public ProblemDetailsException(string message, int? statusCode, Exception innerException) : this(message, new StatusCodeProblemDetails(statusCode), innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified HTTP status code and problem detail title.
        /// </summary>
        /// <remarks>
        /// <para>Sets the <see cref="Exception.Message"/> property to a default message for the specified HTTP status code.</para>
        /// </remarks>
        public ProblemDetailsException(int statusCode, string title) : this(new StatusCodeProblemDetails(statusCode, title)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified <paramref name="message"/> and HTTP status code, and problem detail title.
        /// </summary>
        public ProblemDetailsException(string message, int? statusCode, string title) : this(message, new StatusCodeProblemDetails(statusCode, title)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified HTTP status code, and problem detail title.
        /// </summary>
        /// <remarks>
        /// <para>Sets the <see cref="Exception.Message"/> property to a default message for the specified HTTP status code.</para>
        /// </remarks>
        public ProblemDetailsException(int statusCode, string title, Exception innerException) : this(new StatusCodeProblemDetails(statusCode, title), innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the specified <paramref name="message"/> and HTTP status code, and problem detail title.
        /// </summary>
        public ProblemDetailsException(string message, int? statusCode, string title, Exception innerException) : this(message, new StatusCodeProblemDetails(statusCode, title), innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the problem detail.
        /// </summary>
        public ProblemDetailsException(IProblemDetails details) : this(details, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the problem detail.
        /// </summary>
        public ProblemDetailsException(string message, ProblemDetails details) : this(message, details, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the problem detail.
        /// </summary>
        public ProblemDetailsException(IProblemDetails details, Exception innerException) : base(GetMessage(details), innerException) => Details = details;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProblemDetailsException"/> class for the problem detail.
        /// </summary>
        protected ProblemDetailsException(string message, ProblemDetails details, Exception innerException) : base(message, innerException) {
            // Constructors that take an explicit message skip GetMessage, so this is their only
            // null guard; it runs after the base constructor has finished.
            if(details == null) { throw new ArgumentNullException(nameof(details)); }
            Details = details;
        }

        #endregion ctors

        /// <summary>
        /// Gets the problem detail.
        /// </summary>
        public IProblemDetails Details { get; }

        /// <inheritdoc />
        public override string ToString() {

            // This replaces Exception.ToString without calling the base method, so the text holds
            // only the problem fields and no stack trace or inner exception.
            var sb = new StringBuilder();

            sb.AppendLine($"Type    : {Details.Type}");
            sb.AppendLine($"Title   : {Details.Title}");
            // A null status prints as an empty value after the colon.
            sb.AppendLine($"Status  : {Details.Status}");
            sb.AppendLine($"Detail  : {Details.Detail}");
            sb.AppendLine($"Instance: {Details.Instance}");

            // Only validation problems add an error list. Each key is followed by its messages, so
            // key "Email" with two messages adds three lines.
            if(Details is IValidationProblemDetails validationDetails) {
                foreach(var error in validationDetails.Errors) {
                    sb.AppendLine($" - {error.Key}:");
                    foreach(var field in error.Value) {
                        sb.AppendLine($"     - {field}");
                    }
                }
            }

            // Every line, including the last, ends with a newline from AppendLine.
            return sb.ToString();
        }

        private static string GetMessage(IProblemDetails details) {
            // This runs as an argument to the base constructor, so a null problem is rejected
            // before the base Exception constructor is reached.
            if(details == null) { throw new ArgumentNullException(nameof(details)); }

            // The message is "Type : Title", or just the title when Type is null or whitespace.
            // For example, Type "not-found" and Title "Not Found" give "not-found : Not Found".
            string message = "";
            if(!string.IsNullOrWhiteSpace(details.Type)) {
                message = details.Type + " : ";
            }
            // A null title appends nothing, so a type alone yields "not-found : " and neither
            // field yields an empty message.
            message += details.Title;
            return message;
        }

    }
}
