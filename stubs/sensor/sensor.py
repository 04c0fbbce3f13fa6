#!/usr/bin/env python3
"""Stand-in for the serial brain-wave sensors that 003_MinDSensor5 reads through _SerialPortManager.

Not the real sensor: one pseudo-terminal per channel, linked under the port name that the settings
give (Mono opens a port name as a path, so COM1 in the working folder works), speaking the
protocol that _SerialPortManager expects:
  "S\\r"  echoed; stops the stream, then a 0x00 idle byte every 0.1 s until the next command
         (the host skips 00 bytes; under Mono, SerialPort.ReadExisting in the host's pause loop
         waits until at least one byte comes)
  "R\\r"  echoed, then a help text holding "A,B,I,R +CR "
  "I\\r"  echoed, then "ID:" and an id
  "B\\r" (start), "G\\r" (resume)  ":::" then samples, two bytes each, about 300 a second
A sample n = 0..1023 is sent as the two bytes whose hex text is the decimal n/100 and n%100
(512 -> 0x05 0x12); the host maps n onto -109..+109 uV. The wave is a sine of the frequency given
for that channel, 30 uV high, with a little noise.

Usage: python3 sensor.py PORT=HZ [PORT=HZ]     e.g. python3 sensor.py COM1=10 COM2=10
Run the host with LD_PRELOAD=stubs/sensor/ptyshim.so, so that SerialPort opens a pty.
"""
import math
import os
import random
import select
import signal
import sys
import time
import tty

RATE = 300
AMPLITUDE = 30.0
HELP = b"\r\nMinD Sensor stand-in\r\nA,B,I,R +CR \r\n"


def encode(value_uv):
    n = int(round((value_uv + 109.0) / 218.0 * 1023.0))
    n = max(0, min(1023, n))
    return bytes([int(str(n // 100), 16), int(str(n % 100), 16)])


class Channel:
    def __init__(self, port, hz, number):
        self.port = port
        self.hz = hz
        self.number = number
        self.master, self.slave = os.openpty()
        tty.setraw(self.slave)
        if os.path.lexists(port):
            os.remove(port)
        os.symlink(os.ttyname(self.slave), port)
        self.line = b""
        self.streaming = False
        self.idle = None
        self.start = 0.0
        self.sent = 0

    def command(self, cmd):
        self.idle = None
        if cmd == b"S":
            self.streaming = False
            self.idle = time.monotonic()
            os.write(self.master, b"S\r")
        elif cmd == b"R":
            self.streaming = False
            os.write(self.master, b"R\r" + HELP)
        elif cmd == b"I":
            os.write(self.master, b"I\r\r\nID:%04d\r\n" % self.number)
        elif cmd in (b"B", b"G"):
            os.write(self.master, b":::")
            self.streaming = True
            self.start = time.monotonic()
            self.sent = 0

    def read(self):
        try:
            data = os.read(self.master, 1024)
        except OSError:
            return
        for b in data:
            if b == 13:
                self.command(self.line.strip())
                self.line = b""
            else:
                self.line += bytes([b])

    def stream(self):
        if self.idle is not None and time.monotonic() - self.idle >= 0.1:
            self.idle = time.monotonic()
            if select.select([], [self.master], [], 0)[1]:  # not while nobody reads
                os.write(self.master, b"\0")
        if not self.streaming:
            return
        due = int((time.monotonic() - self.start) * RATE)
        out = b""
        while self.sent < due:
            t = self.sent / RATE
            value = AMPLITUDE * math.sin(2 * math.pi * self.hz * t) + random.uniform(-1.5, 1.5)
            out += encode(value)
            self.sent += 1
        if out:
            os.write(self.master, out)

    def close(self):
        if os.path.islink(self.port):
            os.remove(self.port)


def main(args):
    channels = []
    for i, arg in enumerate(args):
        port, _, hz = arg.partition("=")
        channels.append(Channel(port, float(hz or 10), i + 1))
    if not channels:
        sys.exit(__doc__)

    def stop(*_):
        for c in channels:
            c.close()
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print("ready", flush=True)
    while True:
        readable, _, _ = select.select([c.master for c in channels], [], [], 0.01)
        for c in channels:
            if c.master in readable:
                c.read()
            c.stream()


if __name__ == "__main__":
    main(sys.argv[1:])
