#!/usr/bin/env python3
"""Makes the game's placeholder data under src/Assets/Resources/Data (read through Resources.Load by AssetReader).

xls.dat    zip of the tables in tools/data/xls (BootForm.Load, Language)
*.dat      resource archives read by ResourceManager: img.inf/seb.inf lists (img0-5/seb0-5 for SubForm's event
           frames, RankForm's img2/seb2 and season_chip's seasons), one blank PNG
           and one blank Seb shared by every entry
banner.dat the house banner of GameBanner (a friend-invite text and a blank 320x50 banner)
system.dat the touch effect and pad images of GameView/GamePad (SurfaceManager.Setup), blank, in the sizes they are cut from
sound/     snd.inf and a silent WAV (ResourceManager.Load("sound"), SoundOGG.Load)
map/       map00.map, the starting map (AppData.LoadGame/NewGame through JarInflater("map"))
Run from anywhere: python3 tools/mkdata.py
"""
import os, struct, zipfile, zlib

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
OUT = os.path.join(ROOT, 'src', 'Assets', 'Resources', 'Data')
XLS = os.path.join(ROOT, 'tools', 'data', 'xls')
# AppData.RSFILENAMESS[RS_RESOURCE] archives, the boot loader's load.dat and TapjoyForm's billing.dat
ARCHIVES = ['load', 'com', 'title', 'game', 'chip', 'season_chip', 'body', 'head', 'resident', 'guide', 'event', 'billing']
IMAGES, SEBS, SOUNDS = 8, 64, 12  # enough for every image id (resident talk ids), seb id and sound id the code uses
SIZE, LAYERS, FRAMES = 16, 4, 16
# widths are GameView/GamePad.IMAGE_WIDTH, heights cover their TEXTURES rectangles
SYSTEM = [('buttoneffect.png', 128, 128), ('notes.png', 63, 22), ('keypad01.png', 512, 256), ('keypad02.png', 512, 256),
          ('battery.png', 128, 64)]


def png(w, h):
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    raw = b''.join(b'\0' + b'\0' * (w * 4) for _ in range(h))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))


def seb():
    # Seb version 0: layers, max frame; per layer: sprite count, unused; per sprite 10 shorts
    # (frame, texture, u, v, w, h, x, y, reverse u, reverse v). Each layer shows image 0 from frame 0 to the last.
    out = struct.pack('>hh', LAYERS, FRAMES)
    for _ in range(LAYERS):
        out += struct.pack('>hh', 2, FRAMES)
        for f in (0, FRAMES - 1):
            out += struct.pack('>10h', f, 0, 0, 0, SIZE, SIZE, -SIZE // 2, -SIZE, 0, 0)
    return out


def wav(rate=8000, seconds=0.1):
    data = b'\x80' * int(rate * seconds)
    return (b'RIFF' + struct.pack('<I', 36 + len(data)) + b'WAVEfmt ' + struct.pack('<IHHIIHH', 16, 1, 1, rate, rate, 1, 8)
            + b'data' + struct.pack('<I', len(data)) + data)


def zip_file(path, entries):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with zipfile.ZipFile(path, 'w', zipfile.ZIP_DEFLATED) as z:
        for name, data in entries:
            info = zipfile.ZipInfo(name, (1980, 1, 1, 0, 0, 0))
            info.compress_type, info.external_attr = zipfile.ZIP_DEFLATED, 0o644 << 16
            z.writestr(info, data)


def map_text(w=48, h=48):
    # line 0: appear points; line 1: rows (tab) of cells (comma) "model&frame". The lot is x 23-34, y 24-32 inside the
    # fence of Map.Init's bounds (x 22 and lotRight_ 35, y 23 and lotBottom_ 33); guests come along the sidewalks of
    # Map.SIDEWALK_START (rows 34-35, columns 36-37) and in at the gate.
    cells = [[0] * w for _ in range(h)]
    for i in range(w):
        cells[34][i] = cells[35][i] = 1
    for i in range(36):
        cells[i][36] = cells[i][37] = 1
    for i in range(22, 36):                                # fence
        cells[23][i] = cells[33][i] = 2
    for i in range(23, 34):
        cells[i][22] = cells[i][35] = 2
    cells[33][28] = 5                                      # gate (bottom side)
    cells[32][27], cells[32][28], cells[32][29] = 8, 7, 9  # check-in counter, entrance, check-out counter
    return '0,0\n' + '\t'.join(','.join('%d&0' % c for c in row) for row in cells)


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'wb') as f:
        f.write(data)


def main():
    imgs, sebs = '\n'.join(['blank.png'] * IMAGES), '\n'.join(['blank.seb'] * SEBS)
    blank = [(kind + str(n) + '.inf', text) for n in ('', 0, 1, 2, 3, 4, 5) for kind, text in (('img', imgs), ('seb', sebs))]
    blank += [('blank.png', png(SIZE, SIZE)), ('blank.seb', seb())]
    for name in ARCHIVES:
        zip_file(os.path.join(OUT, name + '.dat'), blank)
    zip_file(os.path.join(OUT, 'system.dat'), [(n, png(w, h)) for n, w, h in SYSTEM])
    zip_file(os.path.join(OUT, 'banner.dat'), [('friend_banner.txt', '友達にこのゲームを紹介しよう'),
                                               ('friend_banner_00.png', png(320, 50))])
    zip_file(os.path.join(OUT, 'xls.dat'),
             [(n, open(os.path.join(XLS, n), 'rb').read()) for n in sorted(os.listdir(XLS))])
    write(os.path.join(OUT, 'sound', 'snd.inf'), '\n'.join(['silent.wav'] * SOUNDS).encode())
    write(os.path.join(OUT, 'sound', 'silent.wav'), wav())
    write(os.path.join(OUT, 'map', 'map00.map'), map_text().encode())


if __name__ == '__main__':
    main()
