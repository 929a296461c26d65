using System;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// The data types supported by the decoding tool.
    /// </summary>
    [Flags]
    public enum DecodingType
    {
        /// <summary>
        /// The custom data type.
        /// </summary>
        Custom = 0,

        /// <summary>
        /// The boolean data type.
        /// </summary>
        Boolean = 1 << 0,

        /// <summary>
        /// The byte data type.
        /// </summary>
        Byte = 1 << 1,

        /// <summary>
        /// The char data type.
        /// </summary>
        Char = 1 << 2,

        /// <summary>
        /// The int data type.
        /// </summary>
        Int = 1 << 3,

        /// <summary>
        /// The long data type.
        /// </summary>
        Long = 1 << 4,

        /// <summary>
        /// The double data type.
        /// </summary>
        Double = 1 << 5,

        /// <summary>
        /// The decimal data type.
        /// </summary>
        Decimal = 1 << 6,

        /// <summary>
        /// The string data type.
        /// </summary>
        String = 1 << 7,

        /// <summary>
        /// The byte array data type.
        /// </summary>
        ByteArray = 1 << 8,

        /// <summary>
        /// The data time data type.
        /// </summary>
        DateTime = 1 << 9,

        /// <summary>
        /// Represents the any data type.
        /// </summary>
        Any = DateTime | ByteArray | String | Decimal | Double | Long | Int | Char | Byte | Boolean
    }
}
