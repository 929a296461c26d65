/*
 * Wraps a named value of any type, giving it typed through Data and as object through the
 * IDataContent interface.
 */
using Infrastructure.Interfaces.Data;

namespace Logic.DataContent
{
    public class GenericDataContent<T> : IDataContent
    {
        public GenericDataContent(string name, T data)
        {
            Name = name;
            Data = data;
        }
        public string Name { get; private set; }
            
        public T Data { get; private set; }
        
        object IDataContent.Data => Data;
    }
}
