// Stand-in for HttpTracer: a pass-through handler that logs nothing beyond the parts it is asked for (none here).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace HttpTracer
{
    [Flags]
    public enum HttpMessageParts { None = 0, RequestHeaders = 1, RequestBody = 2, ResponseHeaders = 4, ResponseBody = 8 }

    public class HttpTracerHandler : DelegatingHandler
    {
        readonly HttpMessageParts _parts;

        public HttpTracerHandler(HttpMessageParts parts) : base(new HttpClientHandler()) => _parts = parts;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            // Any parts give only one console line here; HttpTracer logs the requested headers and
            // bodies.
            if (_parts != HttpMessageParts.None)
                Console.WriteLine($"[http] {request.Method} {request.RequestUri} -> {(int)response.StatusCode}");
            return response;
        }
    }
}
