using System;
using System.IO;
using System.ServiceModel.Channels;

namespace Common.WCF.Services.Logging.Signaling
{
    /// <summary>
    /// Stands in a binding for its message encoding element: encodes through the inner element's
    /// encoder and reports every read and write to a signal tracer.
    /// </summary>
    internal class SignalingEncodingBindingElement : MessageEncodingBindingElement
    {
        private readonly MessageEncodingBindingElement _inner;
        private readonly ISignalTracer _tracer;

        public SignalingEncodingBindingElement(MessageEncodingBindingElement inner, ISignalTracer tracer)
        {
            _inner = inner;
            _tracer = tracer;
        }

        public override MessageVersion MessageVersion
        {
            get { return _inner.MessageVersion; }
            set { _inner.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new EncoderFactory(_inner.CreateMessageEncoderFactory(), _tracer);
        }

        public override BindingElement Clone()
        {
            return new SignalingEncodingBindingElement((MessageEncodingBindingElement)_inner.Clone(), _tracer);
        }

        public override T GetProperty<T>(BindingContext context)
        {
            return _inner.GetProperty<T>(context);
        }

        /// <summary>
        /// As the framework's encoding elements do: the transport finds the encoder among the
        /// binding parameters.
        /// </summary>
        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        private class EncoderFactory : MessageEncoderFactory
        {
            private readonly MessageEncoderFactory _inner;
            private readonly ISignalTracer _tracer;
            private readonly MessageEncoder _encoder;

            public EncoderFactory(MessageEncoderFactory inner, ISignalTracer tracer)
            {
                _inner = inner;
                _tracer = tracer;
                _encoder = new Encoder(inner.Encoder, tracer);
            }

            public override MessageEncoder Encoder
            {
                get { return _encoder; }
            }

            public override MessageVersion MessageVersion
            {
                get { return _inner.MessageVersion; }
            }

            public override MessageEncoder CreateSessionEncoder()
            {
                return new Encoder(_inner.CreateSessionEncoder(), _tracer);
            }
        }

        private class Encoder : MessageEncoder
        {
            private readonly MessageEncoder _inner;
            private readonly ISignalTracer _tracer;

            public Encoder(MessageEncoder inner, ISignalTracer tracer)
            {
                _inner = inner;
                _tracer = tracer;
            }

            public override string ContentType
            {
                get { return _inner.ContentType; }
            }

            public override string MediaType
            {
                get { return _inner.MediaType; }
            }

            public override MessageVersion MessageVersion
            {
                get { return _inner.MessageVersion; }
            }

            public override bool IsContentTypeSupported(string contentType)
            {
                return _inner.IsContentTypeSupported(contentType);
            }

            public override T GetProperty<T>()
            {
                return _inner.GetProperty<T>();
            }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                var state = _tracer.OnBufferedMessageReadBegin(buffer, bufferManager, contentType);
                var message = _inner.ReadMessage(buffer, bufferManager, contentType);
                _tracer.OnBufferedMessageReadEnd(buffer, bufferManager, contentType, message, state);
                return message;
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                var state = _tracer.OnStreamedMessageReadBegin(stream, maxSizeOfHeaders, contentType);
                var message = _inner.ReadMessage(stream, maxSizeOfHeaders, contentType);
                _tracer.OnStreamedMessageReadEnd(stream, maxSizeOfHeaders, contentType, message, state);
                return message;
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                var state = _tracer.OnBufferedMessageWriteBegin(message, maxMessageSize, bufferManager, messageOffset);
                var written = _inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
                _tracer.OnBufferedMessageWriteEnd(message, maxMessageSize, bufferManager, messageOffset, written, state);
                return written;
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                var state = _tracer.OnStreamedMessageWriteBegin(message, stream);
                _inner.WriteMessage(message, stream);
                _tracer.OnStreamedMessageWriteEnd(message, stream, state);
            }
        }
    }
}
