// Stands in for the agency's REST back end (the real server can't be had here): the files the app
// opens from the site root. Uploaded files are served as sent; any other image is a small PNG; the
// statement, slips, reports and documents are a one-page PDF written here.
using System.Text;

namespace ApiServer;

public static class Files
{
    private static readonly byte[] Placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAMCAIAAADkharWAAAAFUlEQVR42mOYt+MESYhhVMOoBuwIANUalpBwqrUTAAAAAElFTkSuQmCC");
    private static readonly string[] Images = { ".png", ".jpg", ".jpeg", ".gif", ".webp" };

    public static IResult Serve(HttpContext ctx, string path)
    {
        path = "/" + (path ?? "");
        var q = ctx.Request.Query;
        lock (Store.Lock)
        {
            if (Store.Files.TryGetValue(path, out var file)) return Results.Bytes(file.Data, file.Type);
            if (path.StartsWith("/anexos/")) return Results.NotFound();
            if (Images.Contains(Path.GetExtension(path).ToLowerInvariant())) return Results.Bytes(Placeholder, "image/png");
            if (path is "/RealtorSignOpen" or "/captacao")
            {
                var (status, html) = path == "/captacao" ? Realtor.CaptationPage(q) : Realtor.SignPage(q);
                return Results.Content(html, "text/html; charset=utf-8", Encoding.UTF8, status);
            }
            var title = Path.GetFileNameWithoutExtension(path).Replace('_', ' ');
            var lines = q.Select(p => $"{p.Key}: {p.Value}").Prepend($"{Store.App["empresa"]}").ToList();
            if (q.ContainsKey("id_cliente")) lines.Insert(1, $"Cliente: {Store.Client(q["id_cliente"].ToString())?["nome"]}");
            return Results.Bytes(Pdf(title == "" ? "Documento" : char.ToUpper(title[0]) + title[1..], lines), "application/pdf");
        }
    }

    /// <summary>A one-page PDF with a title and lines of text (Latin-1, Helvetica).</summary>
    public static byte[] Pdf(string title, IEnumerable<string> lines)
    {
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var latin1 = Encoding.Latin1;
        var text = $"BT /F1 16 Tf 50 800 Td ({Esc(title)}) Tj /F1 10 Tf 0 -28 Td 14 TL" + string.Concat(lines.Take(50).Select(l => $" ({Esc(l)}) Tj T*")) + " ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {latin1.GetByteCount(text)} >>\nstream\n{text}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return latin1.GetBytes(pdf.ToString());
    }
}
