// Stand-in for the licence servers (WellaLio licence verification, Expose licensing): a host that
// always refuses. Every request is answered 403 with a JSON body saying the licence is not valid.
// No licence key or file is made, and nothing here lets a check pass.
'use strict';
const http = require('http');

const port = Number(process.env.LICENCE_SERVER_PORT || process.argv[2] || 3020);
const host = process.env.LICENCE_SERVER_HOST || '127.0.0.1';

const server = http.createServer((req, res) => {
  const chunks = [];
  req.on('data', (c) => chunks.push(c));
  req.on('end', () => {
    const body = JSON.stringify({
      valid: false,
      status: 'refused',
      message: 'Licence refused: this licence server stand-in accepts no licence.',
      path: req.url,
    });
    res.writeHead(403, { 'Content-Type': 'application/json; charset=utf-8', 'Content-Length': Buffer.byteLength(body) });
    res.end(body);
    console.log(`${new Date().toISOString()} ${req.method} ${req.url} -> 403`);
  });
});

server.listen(port, host, () => console.log(`licence server stand-in refusing on http://${host}:${port}`));
