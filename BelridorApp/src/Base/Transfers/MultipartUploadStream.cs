/*
 * Builds a multipart request body as a read-only, forward-only stream. Callers first write
 * boundary lines, headers and data into an in-memory preamble. They then hand over the file
 * stream, which rewinds the preamble and fills a second buffer with the closing boundary. Reads
 * drain the preamble, then the file, then the closing buffer. SetFileStream must come after every
 * Write call and before the first Read.
 */
using System.IO;
using BelriDor.Miscellaneous;

namespace BelriDor.Base.Transfers
{
    public class MultipartUploadStream : Stream
    {
        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        /// <summary>
        /// Length is the sum of the three pieces; for example, a 120-byte preamble, a 1000-byte
        /// file and the closing buffer give 1120 plus the closing buffer's size.
        /// </summary>
        public override long Length => _metadataStream.Length + _fileStreamSize + _closingStream.Length;

        public override long Position { get; set; }

        public static string Boundary = "AaBDds2wsdcx03x";

        private const string CaretReturn = "\r\n";

        private Stream _sourceFileStream;
        private readonly MemoryStream _metadataStream;
        private readonly MemoryStream _closingStream;

        /// <summary>
        /// Captured from the source stream's Length in SetFileStream, so that stream must report a
        /// length.
        /// </summary>
        private long _fileStreamSize;

        public MultipartUploadStream()
        {
            _metadataStream = new MemoryStream();
            _closingStream = new MemoryStream();
        }

        public override void Flush()
        {
            throw new System.NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Each call takes bytes from only one source, so a read that crosses the end of the
        /// preamble returns fewer bytes than asked; callers must keep reading until 0 is returned.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_metadataStream.Position != _metadataStream.Length)
            {
                // After the writes the preamble's position sits at its end; SetFileStream rewinds
                // it to 0, which is what makes this branch serve the preamble first.
                return _metadataStream.Read(buffer, offset, count);
            }
            var read = _sourceFileStream.Read(buffer, offset, count);
            // Once the file returns 0, reads fall through to the closing buffer, whose own 0 marks
            // the end of the whole body.
            return read != 0 ? read : _closingStream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new System.NotSupportedException("Direct write is not suported! Please used WriteXXX methods instead");
        }

        public void BeginPart()
        {
            var delimiter = "--" + Boundary + CaretReturn;
            _metadataStream.Write(delimiter.ToByteArray(), 0, delimiter.Length);
        }

        public void WriteData(string data)
        {
            // The leading CRLF ends the header block with a blank line before the data, and the
            // trailing CRLF ends the data.
            _metadataStream.Write(CaretReturn.ToByteArray(), 0, CaretReturn.Length);
            var dataBytes = data.ToByteArray();
            _metadataStream.Write(dataBytes, 0, dataBytes.Length);
            _metadataStream.Write(CaretReturn.ToByteArray(), 0, CaretReturn.Length);
        }

        public void WriteHeader(string name, string value)
        {
            // For example, ("Content-Type", "text/plain") writes "Content-Type: text/plain\r\n".
            var content = $"{name}: {value}{CaretReturn}";
            var contentBytes = content.ToByteArray();
            _metadataStream.Write(contentBytes, 0, contentBytes.Length);

        }

        public void SetFileStream(Stream sourceFileStream)
        {
            _fileStreamSize = sourceFileStream.Length;
            // Adds the blank line between the part headers and the file bytes, then rewinds the
            // preamble; any later Write call would overwrite it from the start.
            _metadataStream.Write(CaretReturn.ToByteArray(), 0, CaretReturn.Length);
            _metadataStream.Position = 0;
            _sourceFileStream = sourceFileStream;
            // The closing buffer holds a CRLF that ends the file bytes, then the final boundary
            // line with its trailing dashes.
            _closingStream.Write(CaretReturn.ToByteArray(), 0, CaretReturn.Length);
            var content = $"--{Boundary}--\r\n".ToByteArray();
            _closingStream.Write(content, 0, content.Length);
            _closingStream.Position = 0;
        }

        public override void Close()
        {
            // Closes both buffers and the source file stream along with the stream itself.
            _closingStream.Close();
            _metadataStream.Close();
            _sourceFileStream.Close();
            base.Close();
        }
    }
}
