/*
 * Declares the tracing hooks shared by the client and service tracers. They are Begin/End pairs
 * around reading and writing buffered messages, reading and writing streamed messages, and
 * invoking an operation. Each Begin method returns an object, and its End counterpart takes an
 * object correlationState, so state captured at the start of a step can be matched at its end. The
 * End hooks also receive the step's outcome, such as the read Message or the written byte segment.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging.Signaling
{
    internal interface ISignalTracer
    {
        object OnBufferedMessageReadBegin(
            ArraySegment<byte> buffer,
            BufferManager bufferManager,
            string contentType);

        void OnBufferedMessageReadEnd(
            ArraySegment<byte> buffer,
            BufferManager bufferManager,
            string contentType,
            Message readMessage,
            object correlationState);

        object OnBufferedMessageWriteBegin(
            Message message,
            int maxMessageSize,
            BufferManager bufferManager,
            int messageOffset);

        void OnBufferedMessageWriteEnd(
            Message message,
            int maxMessageSize,
            BufferManager bufferManager,
            int messageOffset,
            ArraySegment<byte> writtenArray,
            object correlationState);

        object OnStreamedMessageReadBegin(Stream stream, int maxSizeOfHeaders, string contentType);
        void OnStreamedMessageReadEnd(
            Stream stream,
            int maxSizeOfHeaders,
            string contentType,
            Message readMessage,
            object correlationState);

        object OnStreamedMessageWriteBegin(Message message, Stream stream);

        void OnStreamedMessageWriteEnd(
            Message message,
            Stream stream,
            object correlationState);

        /// <summary>
        /// Same parameters as IParameterInspector.BeforeCall, and OnOperationAfterCall matches
        /// IParameterInspector.AfterCall.
        /// </summary>
        object OnOperationBeforeCall(string operationName, object[] inputs);

        void OnOperationAfterCall(
            string operationName,
            object[] outputs,
            object returnValue,
            object correlationState);
    }
}
