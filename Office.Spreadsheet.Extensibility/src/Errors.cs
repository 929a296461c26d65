using System;

namespace Office.Spreadsheet
{


    /// <summary>
    /// Class that represents the error classes
    /// </summary>
    public static class Errors
    {
        /// <summary>
        /// Only #N/A is cached as a shared instance. Every other property below returns a new Error
        /// on each access, so errors should not be compared by reference.
        /// </summary>
        private static readonly Error _naError = new Error(ErrorType.NA);

        /// <summary>Gets an Excel error corresponding to the type given.</summary>
        /// <returns>The corresponding error.</returns>
        /// <param name="type">The type of the error.</param>
        public static Error GetError(ErrorType type)
        {
            // Maps each ErrorType to its matching error. Any other enum value throws
            // NotSupportedException.
            switch (type)
            {
                case ErrorType.Div0:
                    return DivError;

                case ErrorType.NA:
                    return NaError;

                case ErrorType.Name:
                    return NameError;

                case ErrorType.Null:
                    return NullError;

                case ErrorType.Num:
                    return NumError;

                case ErrorType.Ref:
                    return RefError;

                case ErrorType.Value:
                    return ValueError;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the #REF! error.
        /// </summary>
        public static Error RefError
        {
            get
            {
                // Built with a null value, so it carries no reference information.
                return new RefError(null);
            }
        }

        /// <summary>
        /// Gets the #NAME! error.
        /// </summary>
        public static Error NameError
        {
            get
            {
                return new Error(ErrorType.Name);
            }
        }

        /// <summary>
        /// Gets the #N/A error.
        /// </summary>
        public static Error NaError
        {
            get
            {
                return _naError;
            }
        }

        /// <summary>
        /// Gets the #NUM! error.
        /// </summary>
        public static Error NumError
        {
            get
            {
                return new Error(ErrorType.Num);
            }
        }

        /// <summary>
        /// Gets the #NULL! error.
        /// </summary>
        public static Error NullError
        {
            get
            {
                return new Error(ErrorType.Null);
            }
        }

        /// <summary>
        /// Gets the #VALUE! error.
        /// </summary>
        public static Error ValueError
        {
            get
            {
                return new Error(ErrorType.Value);
            }
        }

        /// <summary>
        /// Gets the #DIV/0! error.
        /// </summary>
        public static Error DivError
        {
            get
            {
                return new Error(ErrorType.Div0);
            }
        }
    }
}
