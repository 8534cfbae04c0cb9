#!/usr/bin/env python3
# Stand-in for the licence server that SimpleActivation.CallWebService asks: it answers every SOAP
# request on 127.0.0.1 with a refusal, naming the activation code and computer ID it was sent.
# Start: python3 stubs/license_server.py [port]   (port 8765 by default; the URL is http://127.0.0.1:<port>/license)
import re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer

class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8", "replace")
        # The values stay XML-escaped, as the answer needs them.
        code, computer = (re.search("<%s>(.*?)</%s>" % (n, n), body) for n in ("activationCode", "computerID"))
        message = "Licence refused by the licence server stand-in for computer %s (activation code %s)." % (
            computer.group(1) if computer else "none", code.group(1) if code else "none")
        answer = ('<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
                  '<ValidateLicenseResponse xmlns="urn:PdfQLibNet"><Status>1</Status><Message>%s</Message>'
                  '</ValidateLicenseResponse></soap:Body></soap:Envelope>' % message).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)

HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler).serve_forever()
