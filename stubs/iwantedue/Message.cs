// Stand-in for the iwantedue Outlook .msg reader: reads the file through MsgReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MsgReader.Outlook;

namespace iwantedue.OutlookStorage
{
    /// <summary>Reads everything in the constructor, so the caller may close the stream right after.</summary>
    public class Message
    {
        private readonly bool _incoming;

        public Message(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            using (var msg = new Storage.Message(copy))
            {
                From = msg.Sender?.DisplayName;
                FromEmail = msg.Sender?.Email;
                ReceivedDate = msg.ReceivedOn?.LocalDateTime ?? DateTime.MinValue;
                Recipients = msg.Recipients.Select(r => new Recipient { DisplayName = r.DisplayName, Email = r.Email, Type = r.Type ?? RecipientType.Unknown }).ToList();
                // A received message carries the receiver's stamp or the transport headers; a sent one has neither.
                _incoming = msg.ReceivedBy != null || msg.Headers != null;
            }
        }

        public string From { get; }
        public string FromEmail { get; }
        public DateTime ReceivedDate { get; }
        public List<Recipient> Recipients { get; }
        public bool IsIncoming() => _incoming;
    }

    public class Recipient
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public RecipientType Type { get; set; }
    }
}
