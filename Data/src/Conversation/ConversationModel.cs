using System.Collections.Generic;
using Data.Models;

namespace Data.Conversation
{
    /// <summary>
    /// A conversation: the record it is about (an email, a chat, ...) and the records that make
    /// it up.
    /// </summary>
    public class ConversationModel
    {
        public ConversationModel(Model converser, IEnumerable<Model> models)
        {
            Converser = converser;
            Models = models;
        }

        public Model Converser { get; private set; }

        public IEnumerable<Model> Models { get; private set; }
    }
}
