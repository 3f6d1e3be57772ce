namespace Prireto.Common.Core
{
    using Prireto.Common.Core.Enums;

    using System.Runtime.CompilerServices;


    /// <summary>
    /// Represents a response object that encapsulates the result of an operation.
    /// </summary>
    /// <typeparam name="T">The type of the value returned by the operation.</typeparam>
    public class Response<T>
    {
        private readonly T _value;

        /// <summary>
        /// Gets the response level of the <see cref="Response{T}"/> class.
        /// </summary>
        public ResponseLevel ResponseLevel { get; }

        /// <summary>
        /// Gets the value of the response. If the response level is an error or the value is null,
        /// it throws an exception.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when the response level is an error or the value is null.</exception>
        public T Value => this.GetValue();

        /// <summary>
        /// Represents a message associated with an object.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Represents the context of a response.
        /// </summary>
        /// <remarks>
        /// The <see cref="Context"/> property stores additional information related to the response,
        /// such as the source of the response or any relevant metadata.
        /// </remarks>
        public string Context { get; }

        /// <summary>
        /// Gets a value indicating whether the response was successful or not. 
        /// A response is considered successful if the <see cref="ResponseLevel"/> property is set to <see cref="ResponseLevel.Success"/>.
        /// </summary>
        /// <value>
        /// <c>true</c> if the response was successful; otherwise, <c>false</c>.
        /// </value>
        public bool IsSuccess => this.ResponseLevel == ResponseLevel.Success;

        /// <inheritdoc />
        public override string ToString() =>
            $"{nameof(this.IsSuccess)}: {this.IsSuccess}, {nameof(this.ResponseLevel)}: {this.ResponseLevel}, {nameof(this.Message)}: {this.Message}, {nameof(this.Context)}: {this.Context}";

        /// <summary>
        /// Returns the value if the response level is not an error and the value is not null.
        /// </summary>
        /// <returns>The value of type <typeparamref name="T"/> if the response level is not an error.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the response level is an error or the value is null.</exception>
        private T GetValue()
        {
            // The value is returned only when the level is not Error and the stored value is
            // non-null. A Success, Info or Warning response built with a null value therefore also
            // throws here, so callers that may carry null should check before reading Value.
            if (this.ResponseLevel != ResponseLevel.Error && this._value is not null)
            {
                return this._value;
            }

            // The message always says ERROR, even when the throw is caused by a null value on a
            // non-error level. Context and Message are included so the failing call site can be
            // traced from the exception alone.
            throw new InvalidOperationException(
                $"{nameof(this.ResponseLevel)} is ERROR. Should not be returning a value. Context=[{this.Context}] - {nameof(this.Message)}=[{this.Message}]");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Response{T}"/> class with the specified value, response level, message, and context.
        /// </summary>
        /// <param name="value">The value of the response.</param>
        /// <param name="level">The level of the response.</param>
        /// <param name="message">The message associated with the response.</param>
        /// <param name="context">The context of the response.</param>
        private Response(T value, ResponseLevel level, string message, string context)
        {
            // All four fields are set once here and never changed, so a response is immutable
            // after creation.
            this._value = value;
            this.ResponseLevel = level;
            this.Message = message;
            this.Context = context;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Response{T}"/> class without a value.
        /// </summary>
        /// <param name="level">The level of the response.</param>
        /// <param name="message">The message associated with the response.</param>
        /// <param name="context">The context of the response.</param>
        private Response(ResponseLevel level, string message, string context)
        {
            // _value is left at default(T) on purpose. Responses built this way can only come from
            // Error(message), so Value always throws for them.
            this.ResponseLevel = level;
            this.Message = message;
            this.Context = context;
        }

        /// <summary>
        /// Creates a Response object with a success response level and the provided value, message, and context.
        /// </summary>
        /// <param name="value">The value to be included in the response.</param>
        /// <param name="message">The optional message to be included in the response. Default is an empty string.</param>
        /// <param name="context">The optional context to be included in the response. Default is the calling member name.</param>
        /// <returns>A Response object with a success response level, the provided value, message, and context.</returns>
        public static Response<T> Success(T value, string message = "",
            [CallerMemberName] string context = "") =>
            new(value, ResponseLevel.Success, message, context);

        /// <summary>
        /// Creates a Response object with an info response level and the provided value, message, and context.
        /// </summary>
        /// <param name="value">The value to be included in the response.</param>
        /// <param name="message">The message to be included in the response.</param>
        /// <param name="context">The optional context to be included in the response. Default is the calling member name.</param>
        /// <returns>A Response object with an info response level, the provided value, message, and context.</returns>
        public static Response<T> Info(T value, string message,
            [CallerMemberName] string context = "") => new(value, ResponseLevel.Info, message, context);

        /// <summary>
        /// Creates a Response object with a warning response level and the provided value, message, and context.
        /// </summary>
        /// <param name="value">The value to be included in the response.</param>
        /// <param name="message">The message to be included in the response.</param>
        /// <param name="context">The optional context to be included in the response. Default is the calling member name.</param>
        /// <returns>A Response object with a warning response level, the provided value, message, and context.</returns>
        public static Response<T> Warning(T value, string message,
            [CallerMemberName] string context = "") => new(value, ResponseLevel.Warning, message, context);

        /// <summary>
        /// Creates a Response object with an error response level and the provided value, message, and context.
        /// </summary>
        /// <param name="value">The value to be included in the response.</param>
        /// <param name="message">The message to be included in the response.</param>
        /// <param name="context">The optional context to be included in the response. Default is the calling member name.</param>
        /// <returns>A Response object with an error response level, the provided value, message, and context.</returns>
        public static Response<T> Error(T value, string message,
            [CallerMemberName] string context = "") =>
            new(value, ResponseLevel.Error, message, context);

        /// <summary>
        /// Creates a Response object with an error response level and the provided message and context.
        /// </summary>
        /// <param name="message">The message to be included in the response.</param>
        /// <param name="context">The optional context to be included in the response. Default is the calling member name.</param>
        /// <returns>A Response object with an error response level, the provided message, and context.</returns>
        public static Response<T> Error(string message, [CallerMemberName] string context = "") =>
            new(ResponseLevel.Error, message, context);
    }
}
