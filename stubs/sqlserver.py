# A stand-in for SQL Server: just enough TDS 7.4 on 127.0.0.1:1433 for
# MSSQL.AddTick and MSSQL.GetAllTicks, and keeps the table MT4TICK in memory while it runs.
import socketserver, struct

TICKS = []
COLLATION = bytes.fromhex('0904d00034')


def name(s):
    return bytes([len(s)]) + s.encode('utf-16le')


def done(token, rows=0, status=0, command=0):
    return struct.pack('<BHHQ', token, status, command, rows)


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            head = self.rfile.read(8)
            if len(head) < 8:
                return
            body = self.rfile.read(struct.unpack('>H', head[2:4])[0] - 8)
            if head[0] == 0x12:  # prelogin: VERSION, ENCRYPTION not supported
                self.send(bytes.fromhex('00000b00060100110001ff00000000000002'))
            elif head[0] == 0x10:  # login: collation, LOGINACK, DONE
                ack = b'\x01\x74\x00\x00\x04' + name('stub') + bytes(4)
                self.send(b'\xe3\x08\x00\x07\x05' + COLLATION + b'\x00' + b'\xad' + struct.pack('<H', len(ack)) + ack + done(0xfd))
            elif head[0] == 0x03:  # YZ_MT4_TICK
                i = self.find(body, '@psSymbol')
                symbol = body[i + 11:i + 11 + struct.unpack_from('<H', body, i + 9)[0]].decode('cp1252')
                TICKS.append((symbol,) + tuple(struct.unpack_from(f, body, self.find(body, n) + 4)[0] for f, n in (('<q', '@piDateTime'), ('<d', '@pdAsk'), ('<d', '@pdBid'))))
                self.send(b'\xac\x00\x00' + name('@RetCode') + b'\x01' + bytes(6) + b'\x26\x04\x04' + struct.pack('<i', 0) + done(0xfe))
            elif head[0] == 0x01:  # SELECT * FROM MT4TICK
                out = b'\x81\x04\x00' + b''.join(bytes(4) + b'\x01\x00' + t + name(n) for t, n in ((b'\xa7\x0c\x00' + COLLATION, 'Symbol'), (b'\x26\x08', 'DateTime'), (b'\x6d\x08', 'Ask'), (b'\x6d\x08', 'Bid')))
                for s, d, a, b in TICKS:
                    out += b'\xd1' + struct.pack('<H', len(s)) + s.encode('cp1252') + struct.pack('<BqBdBd', 8, d, 8, a, 8, b)
                self.send(out + done(0xfd, len(TICKS), 0x10, 0xc1))

    def find(self, body, n):
        return body.index(name(n)) + len(name(n))

    def send(self, data):
        for i in range(0, len(data), 4088):
            part = data[i:i + 4088]
            self.wfile.write(struct.pack('>BBHHBB', 4, i + 4088 >= len(data), len(part) + 8, 0, 1, 0) + part)


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Handler).serve_forever()
