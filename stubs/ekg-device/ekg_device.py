#!/usr/bin/env python3
"""Stand-in for the EKG device that the monitor reads on serial port COM4 (not the real device).

Opens a pseudo-terminal, links FOLDER/COM4 to it (Mono on Linux opens the port name "COM4" as that
path) and writes one device line every 10 ms: twelve ';'-separated fields, then the sample, a raw
value from 0 to 1023. The samples follow a flat baseline with one smooth beat per period of the
given beat rate, each step under about 70 raw units. The link goes when the device ends.

Usage: ekg_device.py FOLDER [BEATS_PER_MINUTE] [BASELINE]   (72 and 40 when not given)
"""
import math
import os
import signal
import sys
import time
import tty

SAMPLE_SECONDS = 0.01
BASELINE = 40          # raw units; scaled by the monitor to 0-100 this is 3
PEAK = 900             # raw units; scaled to 87, well above the monitor's beat threshold of 60


def sample(index, period, baseline=BASELINE):
    """One raw sample: a raised-cosine beat of at most 0.4 s at the start of every period."""
    width = min(0.4, 0.8 * period)
    phase = (index * SAMPLE_SECONDS) % period
    if phase >= width:
        return baseline
    return int(baseline + (PEAK - baseline) * (1 - math.cos(2 * math.pi * phase / width)) / 2)


def main():
    folder = sys.argv[1]
    rate = float(sys.argv[2]) if len(sys.argv) > 2 else 72.0
    period = 60.0 / rate
    baseline = int(sys.argv[3]) if len(sys.argv) > 3 else BASELINE

    master, slave = os.openpty()
    tty.setraw(slave)
    os.set_blocking(master, False)
    link = os.path.join(folder, "COM4")
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)

    def stop(signum, frame):
        raise SystemExit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    try:
        index = 0
        next_time = time.monotonic()
        while True:
            fields = [str(index), str(rate)] + ["0"] * 10 + [str(sample(index, period, baseline))]
            try:
                os.write(master, (";".join(fields) + "\n").encode())
            except BlockingIOError:
                pass    # nobody reads the port: the line is lost, as on a real wire
            try:
                os.read(master, 4096)   # what the monitor writes, or the terminal echoes, is dropped
            except (BlockingIOError, OSError):
                pass
            index += 1
            next_time += SAMPLE_SECONDS
            time.sleep(max(0.0, next_time - time.monotonic()))
    finally:
        os.remove(link)


if __name__ == "__main__":
    main()
