///
/// Attributes.cs
///

namespace FileFormats.DALRARIO
{
    using System.Xml.Serialization;
    using System.Collections.Generic;

    ///
    /// 物料属性
    ///
    public sealed class Attributes : IDataProxyInfo
    {
        ///
        /// 物料可搬迁性
        ///
        public bool IsTransferable { get; internal set; }

        ///
        /// 遗留对象
        ///
        public IList<string> Legacy { get; internal set; }

        ///
        /// 后缀名
        ///
        public IList<string> FileExts { get; internal set; }
        
        ///
        /// 内部依赖
        ///
        public IList<string> InternalDependency { get; internal set; }

        ///
        /// 外部依赖
        ///
        public IList<string> ExternalDependency { get; internal set; }
    }// end class Attributes
}// end namespace DALRARIO
