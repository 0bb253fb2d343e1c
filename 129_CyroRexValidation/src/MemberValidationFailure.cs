using System;
using System.Linq.Expressions;
using CyroRex.Common.Helpers;

namespace CyroRex.Validation
{
    /// <summary>
    /// This class represents a validation failure.
    /// </summary>
    public sealed class MemberValidationFailure
    {


        /// <summary>
        /// Gets the property name that failed validation.
        /// </summary>
        /// <value>The name of the member.</value>
        public string MemberName { get; private set; }


        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }


        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The code.</value>
        public string Code { get; set; }

        /// <summary>
        /// Gets the value which was atempted to assign to given property
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="MemberValidationFailure"/> class.
        /// </summary>
        /// <param name="memberName">
        /// The property name.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        public MemberValidationFailure(string memberName, string errorMessage)
            : this(memberName, errorMessage, null)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="MemberValidationFailure"/> class.
        /// </summary>
        /// <param name="memberName">
        /// The property name.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        public MemberValidationFailure(string memberName, string errorMessage, object value)
            : this(memberName, errorMessage, null, value)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="MemberValidationFailure"/> class.
        /// </summary>
        /// <param name="memberName">
        /// The property name.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        public MemberValidationFailure(string memberName, string errorMessage, string errorCode, object value)
        {
            // Every failure must name a member, since results are grouped and looked up by
            // MemberName.
            if (String.IsNullOrEmpty(memberName))
                throw new ArgumentNullException("memberName");

            // Code alone is enough: a failure with a code and an empty message is accepted, but
            // with neither it is rejected.
            if (errorCode == null && String.IsNullOrEmpty(errorMessage))
                throw new ArgumentException("Validation failure should contains either `Code` or `Message`.");

            this.MemberName = memberName;
            this.Code = errorCode;
            this.Message = errorMessage;
            this.Value = value;
        }



        #region Helpers

        /// <summary>
        /// Creates a validation failure for a collection item via its position in the collection.
        /// </summary>
        /// <param name="memberIndex">The collection item index it it its parnet</param>
        /// <param name="memberValue"></param>
        /// <param name="memberError">Exception object which contains the error message which will be used</param>
        /// <param name="memberAccessorPrefix">
        /// If within a collection, represents the member accessor prefix and the indexer.
        /// For example: Collection[2]
        /// </param>
        /// <returns></returns>
        public static MemberValidationFailure Create(int memberIndex, object memberValue, Exception memberError, string memberAccessorPrefix = "")
        {
            // Only the exception's Message is kept; its type and stack trace are dropped.
            if (memberError == null)
                throw new ArgumentNullException(nameof(memberError));

            return Create(memberIndex, memberValue, memberError.Message, memberAccessorPrefix);
        }


        /// <summary>
        /// Creates a validation failure for a collection item via its position in the collection.
        /// </summary>
        /// <param name="memberIndex">The collection item index it it its parnet</param>
        /// <param name="memberValue"></param>
        /// <param name="memberErrorMessage">Error message which will be used</param>
        /// <param name="memberAccessorPrefix">
        /// If within a collection, represents the member accessor prefix and the indexer.
        /// For example: Collection[2]
        /// </param>
        /// <returns></returns>
        public static MemberValidationFailure Create(int memberIndex, object memberValue, string memberErrorMessage, string memberAccessorPrefix = "")
        {
            // Example: index 2 with prefix "Items" gives member name "Items[2]"; with an empty
            // prefix it gives "2".
            if (memberIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(memberIndex));

            // Unlike the constructor, these helpers require a message because they take no code.
            if (String.IsNullOrEmpty(memberErrorMessage))
                throw new ArgumentException("Value can not be empty.", nameof(memberErrorMessage));

            var memberName = CreateIndexedMemberName(memberIndex, memberAccessorPrefix);

            return new MemberValidationFailure(memberName, memberErrorMessage, memberValue);
        }

        /// <summary>
        /// Creates a validation failure based on a lambda expression path to a property member in a given model.
        /// </summary>
        /// <typeparam name="TModel">
        /// The model to which the member path should reference
        /// </typeparam>
        /// <param name="memberPath">
        /// The member in the model which should be referenced to
        /// </param>
        /// <param name="ex">
        /// The exception message which will be used as a validation failure error message
        /// </param>
        /// <returns></returns>
        public static MemberValidationFailure Create<TModel>(Expression<Func<TModel, object>> memberPath, Exception ex)
        {
            if (ex == null)
                throw new ArgumentNullException(nameof(ex));

            return Create(memberPath, ex.Message);
        }


        public static MemberValidationFailure Create<TModel>(Expression<Func<TModel, object>> memberPath, string errorMessage)
        {
            if (memberPath == null)
                throw new ArgumentNullException(nameof(memberPath));

            if (String.IsNullOrEmpty(errorMessage))
                throw new ArgumentException("Value can not be empty.", nameof(errorMessage));

            // The member name is the path text that PathExpressionVisitor builds from the lambda.
            string memberName = PathExpressionVisitor.GetPath(memberPath);

            return new MemberValidationFailure(memberName, errorMessage);
        }


        /// <summary>
        /// Same format as Validator.CreateIndexedMemberName; the two must stay in step or item
        /// names will differ depending on which helper built them.
        /// </summary>
        internal static string CreateIndexedMemberName(int index, string memberAccessorPrefix = "")
        {
            if (!String.IsNullOrEmpty(memberAccessorPrefix))
            {
                return String.Format("{0}[{1}]", memberAccessorPrefix, index);
            }
            else
            {
                return String.Format("{0}", index);
            }
        }



        #endregion
    }
}
