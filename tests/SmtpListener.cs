// A small SMTP server on 127.0.0.1:587 that speaks STARTTLS with a certificate made for localhost, which this
// test process alone trusts; it takes one message and gives its text.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Runs one SMTP conversation on a background task; Message completes with the text of the first
/// DATA block.
/// </summary>
public sealed class SmtpListener : IDisposable
{
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 587);
    private readonly X509Certificate2 certificate;

    public SmtpListener()
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // The certificate is valid from one day before to one day after now.
        certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        var hash = certificate.GetCertHashString();
        // Sets a process-wide callback that accepts a server certificate only when its thumbprint
        // equals this certificate's, whatever the chain errors.
        ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => cert.GetCertHashString() == hash;
        listener.Start();
        // Starts accepting only after listener.Start, so a client connecting once the constructor
        // returns is queued.
        Message = Task.Run(Receive);
    }

    public Task<string> Message { get; }

    private string Receive()
    {
        using var client = listener.AcceptTcpClient();
        Stream stream = client.GetStream();
        var (reader, writer) = Open(stream);
        writer.WriteLine("220 localhost");
        var body = new StringBuilder();
        for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
        {
            // The verb is the text before the first space, upper-cased, so "ehlo x" matches EHLO.
            var command = line.Split(' ')[0].ToUpperInvariant();
            // STARTTLS is offered in a two-line reply only before the upgrade; after it, EHLO gets
            // a plain 250.
            if (command == "EHLO") writer.WriteLine(stream is SslStream ? "250 localhost" : "250-localhost\r\n250 STARTTLS");
            else if (command == "STARTTLS")
            {
                writer.WriteLine("220 ready");
                var ssl = new SslStream(stream);
                // The 220 reply must reach the client before the handshake begins on the same
                // socket.
                ssl.AuthenticateAsServer(certificate);
                (reader, writer) = Open(stream = ssl);
            }
            else if (command == "DATA")
            {
                writer.WriteLine("354 go on");
                // Collects lines until a lone dot.
                for (line = reader.ReadLine(); line != "."; line = reader.ReadLine()) body.AppendLine(line);
                writer.WriteLine("250 queued");
                break;
            }
            else writer.WriteLine("250 ok");
        }
        return body.ToString();
    }

    private static (StreamReader, StreamWriter) Open(Stream stream)
    {
        // SMTP needs CRLF line ends, and AutoFlush sends each reply before the next read.
        return (new StreamReader(stream), new StreamWriter(stream) { NewLine = "\r\n", AutoFlush = true });
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
