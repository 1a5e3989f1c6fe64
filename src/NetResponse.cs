public class NetResponse
{
	public short Code { get; set; }

	public string Body { get; set; }

	// Milliseconds from sending the request to reading the reply.
	public int SpanTime { get; set; }
}
