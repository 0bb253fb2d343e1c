// Stand-in for an SMTP server, for the email printer: a local SMTP sink. It speaks enough SMTP
// (EHLO/HELO, AUTH PLAIN/LOGIN accepted, MAIL, RCPT, DATA, RSET, NOOP, QUIT) to take a message,
// and writes each one as an .eml file into the folder it is given. Nothing is relayed.
'use strict';
const net = require('net');
const fs = require('fs');
const path = require('path');

const port = Number(process.env.SMTP_SINK_PORT || process.argv[2] || 2525);
const host = process.env.SMTP_SINK_HOST || '127.0.0.1';
const outDir = path.resolve(process.env.SMTP_SINK_DIR || process.argv[3] || 'mail');
fs.mkdirSync(outDir, { recursive: true });

let counter = 0;

const server = net.createServer((socket) => {
  let buffer = '';
  let inData = false;
  let authStep = null;
  let envelope = { from: null, to: [] };
  let data = [];
  const reply = (line) => socket.write(line + '\r\n');

  reply('220 localhost SMTP sink ready');

  socket.on('data', (chunk) => {
    buffer += chunk.toString('binary');
    let idx;
    while ((idx = buffer.indexOf('\r\n')) >= 0) {
      const line = buffer.slice(0, idx);
      buffer = buffer.slice(idx + 2);
      if (inData) {
        if (line === '.') {
          inData = false;
          counter += 1;
          const file = path.join(outDir, `${Date.now()}-${counter}.eml`);
          const headers = `X-Sink-From: ${envelope.from}\r\nX-Sink-To: ${envelope.to.join(', ')}\r\n`;
          fs.writeFileSync(file, Buffer.from(headers + data.join('\r\n') + '\r\n', 'binary'));
          console.log(`${new Date().toISOString()} message from ${envelope.from} to ${envelope.to.join(', ')} -> ${file}`);
          envelope = { from: null, to: [] };
          data = [];
          reply(`250 OK queued as ${counter}`);
        } else {
          data.push(line.startsWith('..') ? line.slice(1) : line);
        }
        continue;
      }
      if (authStep) {
        authStep = authStep === 'user' ? 'pass' : null;
        reply(authStep ? '334 UGFzc3dvcmQ6' : '235 Authentication successful');
        continue;
      }
      const verb = line.split(' ')[0].toUpperCase();
      const arg = line.slice(verb.length).trim();
      switch (verb) {
        case 'EHLO':
          socket.write('250-localhost\r\n250-AUTH PLAIN LOGIN\r\n250-8BITMIME\r\n250 SIZE 52428800\r\n');
          break;
        case 'HELO': reply('250 localhost'); break;
        case 'AUTH':
          if (/^LOGIN/i.test(arg)) { authStep = 'user'; reply('334 VXNlcm5hbWU6'); }
          else if (/^PLAIN\s+\S+/i.test(arg)) reply('235 Authentication successful');
          else if (/^PLAIN/i.test(arg)) { authStep = 'pass'; reply('334 '); }
          else reply('504 Unrecognized authentication type');
          break;
        case 'MAIL': envelope.from = arg.replace(/^FROM:\s*/i, '').split(' ')[0]; reply('250 OK'); break;
        case 'RCPT': envelope.to.push(arg.replace(/^TO:\s*/i, '').split(' ')[0]); reply('250 OK'); break;
        case 'DATA':
          if (!envelope.from || envelope.to.length === 0) { reply('503 Bad sequence of commands'); break; }
          inData = true; reply('354 End data with <CR><LF>.<CR><LF>'); break;
        case 'RSET': envelope = { from: null, to: [] }; data = []; reply('250 OK'); break;
        case 'NOOP': reply('250 OK'); break;
        case 'QUIT': reply('221 Bye'); socket.end(); break;
        default: reply('502 Command not implemented');
      }
    }
  });
  socket.on('error', () => {});
});

server.listen(port, host, () => console.log(`SMTP sink on ${host}:${port}, writing to ${outDir}`));
