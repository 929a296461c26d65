using System;
using Office.Core.Serialization;

namespace Office.Vml.Serialization
{
    /// <summary>
    /// Sets up the reading of VML drawings on a read context: while it lives, the context's data
    /// holds a ShapeTypeResolver, so shapes find the shape types they refer to. Disposing it
    /// takes the resolver away again.
    /// </summary>
    public class VmlReadContext : IDisposable
    {
        readonly ReadContext _context;

        public VmlReadContext(ReadContext context)
        {
            _context = context;
            _context.AddData(new ShapeTypeResolver());
        }

        public void Dispose()
        {
            _context.AddData<ShapeTypeResolver>(null);
        }
    }
}
