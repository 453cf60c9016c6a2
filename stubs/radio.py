#!/usr/bin/env python3
"""Stand-in radio for writing the Address Book without a radio.

Makes a pseudo-terminal, links its device at LINK and answers the program as the radio does:
one byte 0x06 (ACK) to a correct connect command (0xA0, block 0, checksum) and to each correct
0xA4 frame (block number, 1024 bytes, checksum), nothing to anything else. Once every block of
the image has come, it writes the image's records to OUT.

Usage: python3 stubs/radio.py LINK OUT
"""
import os
import signal
import sys
import tty

ACK = b"\x06"


def main(link, out):
    signal.signal(signal.SIGTERM, lambda *args: sys.exit(0))
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    print("radio at", link, flush=True)
    buf = b""
    blocks = {}
    try:
        while True:
            buf += os.read(master, 4096)
            while buf:
                if buf[0] == 0xA0 and len(buf) >= 4:
                    frame, buf = buf[:4], buf[4:]
                    if frame[1:3] == b"\0\0" and frame[3] == sum(frame[:3]) & 0xFF:
                        blocks = {}
                        os.write(master, ACK)
                elif buf[0] == 0xA4 and len(buf) >= 1028:
                    frame, buf = buf[:1028], buf[1028:]
                    if frame[1027] == sum(frame[:1027]) & 0xFF:
                        number = frame[1] << 8 | frame[2]
                        blocks[number] = frame[3:1027]
                        print("block", number, flush=True)
                        image = b"".join(blocks.get(i, b"") for i in range(len(blocks)))
                        length = int.from_bytes(image[:4], "big")
                        if len(image) >= length >= 4:
                            records = image[4:length]
                            with open(out, "wb") as f:
                                f.write(records)
                            print("image:", len(records), "bytes,", records.count(b"\n"), "records", flush=True)
                        os.write(master, ACK)
                elif buf[0] in (0xA0, 0xA4):
                    break
                else:
                    buf = buf[1:]
    finally:
        os.remove(link)


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2])
