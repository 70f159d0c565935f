#!/usr/bin/python3
"""Stand-in for the map tile services that the GMapNet providers call (not reachable here).

It answers every tile and WMS GetMap request with a PNG tile that it makes (one colour a request,
as an 8-bit palette image as many tile services send; a path with "overlay" in it gives an RGBA
tile whose left half is transparent), answers Bing's imagery-metadata request for the imagery
sets Road, Aerial and AerialWithLabels with metadata whose ImageUrl points back at itself (an
"r", "a" or "h" tile, as Bing's are; another set gets 404), and logs each
request as a JSON line (its full address and Authorization header). It is also an HTTP proxy, so
that providers with fixed addresses reach it through GMapProvider.WebProxy: plain http requests
directly, https ones by answering CONNECT with TLS on a throwaway self-signed certificate.

    /usr/bin/python3 tileserver.py PORT LOGFILE
"""
import hashlib
import http.server
import json
import os
import socketserver
import ssl
import struct
import subprocess
import sys
import tempfile
import threading
import urllib.parse
import zlib

LOCK = threading.Lock()


def png(width, height, rgb, left_transparent):
    """A PNG of one colour: 8-bit palette, or with left_transparent RGBA with a see-through left half."""
    if left_transparent:
        row = b''.join(bytes(rgb) + (b'\x00' if x < width // 2 else b'\xff') for x in range(width))
    else:
        row = bytes(width)  # every pixel is palette entry 0
    raw = b''.join(b'\x00' + row for _ in range(height))

    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data) & 0xffffffff)

    header = struct.pack('>IIBBBBB', width, height, 8, 6 if left_transparent else 3, 0, 0, 0)
    palette = b'' if left_transparent else chunk(b'PLTE', bytes(rgb))
    return b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', header) + palette + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b'')


IMAGERY_SETS = {'road': 'r', 'aerial': 'a', 'aerialwithlabels': 'h'}


def metadata(base, imagery):
    return ('<?xml version="1.0" encoding="utf-8"?>'
            '<Response xmlns="http://schemas.microsoft.com/search/local/ws/rest/v1"><ResourceSets><ResourceSet>'
            '<Resources><ImageryMetadata>'
            '<ImageUrl>' + base + '/bing/{subdomain}/' + imagery + '{quadkey}.jpeg?g={g}&amp;mkt={culture}</ImageUrl>'
            '<ImageUrlSubdomains><string>t0</string><string>t1</string></ImageUrlSubdomains>'
            '</ImageryMetadata></Resources></ResourceSet></ResourceSets></Response>').encode()


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'
    origin = None  # "https://host" while serving inside a CONNECT tunnel

    def log_message(self, *args):
        pass

    def do_GET(self):
        if self.path.startswith('http://') or self.path.startswith('https://'):
            url = self.path
        else:
            url = (self.origin or 'http://' + self.headers.get('Host', '')) + self.path
        with LOCK:
            with open(self.server.log, 'a') as log:
                log.write(json.dumps({'url': url, 'auth': self.headers.get('Authorization', '')}) + '\n')

        parts = urllib.parse.urlsplit(url)
        if '/imagery/metadata/' in parts.path.lower():
            imagery = IMAGERY_SETS.get(parts.path.lower().split('/imagery/metadata/')[1].strip('/'))
            if imagery is None:
                self.send_error(404)
                return
            body, kind = metadata('http://%s:%d' % self.server.server_address, imagery), 'application/xml'
        else:
            query = {k.lower(): v for k, v in urllib.parse.parse_qsl(parts.query)}
            colour = hashlib.md5(url.encode()).digest()[:3]
            body = png(int(query.get('width', 256)), int(query.get('height', 256)), colour, 'overlay' in parts.path.lower())
            kind = 'image/png'
        self.send_response(200)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_CONNECT(self):
        self.send_response(200, 'Connection established')
        self.end_headers()
        self.wfile.flush()
        tunnel = self.server.tls.wrap_socket(self.connection, server_side=True)
        host = self.path.split(':')[0]
        inner = type('TunnelHandler', (Handler,), {'origin': 'https://' + host})
        inner(tunnel, self.client_address, self.server)
        self.close_connection = True


def main():
    port, log = int(sys.argv[1]), sys.argv[2]
    folder = tempfile.mkdtemp()
    cert, key = os.path.join(folder, 'cert.pem'), os.path.join(folder, 'key.pem')
    subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '1', '-subj', '/CN=tile stand-in',
                    '-keyout', key, '-out', cert], check=True, capture_output=True)
    server = socketserver.ThreadingTCPServer(('127.0.0.1', port), Handler)
    server.daemon_threads = True
    server.log = log
    server.tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.tls.load_cert_chain(cert, key)
    server.serve_forever()


if __name__ == '__main__':
    main()
