#!/usr/bin/env python3
"""Stand-in for the game's asset server (GameManager.isAssetBundle): a static file server on this
machine. At start it makes, from the shipped tables in src/Resources/DataTables, the layout that
AssetBundleManager.ROOT_ASSETBUNDLE_PATH (read from src/AssetBundleManager.cs) asks for with
Application.version and "android": AssetFileList.json (an AssetFileListContext) and
datatables.bundle (one bundle in the engine stand-in's own format: asset name -> text).
Usage: python3 stubs/asset_server.py [--port 8000] [--version 1.0.0]"""
import argparse, functools, http.server, json, os, re, tempfile

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
TABLES = os.path.join(ROOT, 'src', 'Resources', 'DataTables')


def make_site(version):
    site = tempfile.mkdtemp(prefix='asset-server-')
    with open(os.path.join(ROOT, 'src', 'AssetBundleManager.cs'), encoding='utf-8') as f:
        layout = re.search(r'ROOT_ASSETBUNDLE_PATH = "http://\{0\}/([^"]*)/\{3\}"', f.read()).group(1)
    folder = os.path.join(site, *layout.replace('{1}', version).replace('{2}', 'android').split('/'))
    os.makedirs(folder)
    bundle = {}
    for file in sorted(os.listdir(TABLES)):
        name = os.path.splitext(file)[0]  # DT_NB_Sound.xlsx.json -> DT_NB_Sound.xlsx
        with open(os.path.join(TABLES, file), encoding='utf-8') as f:
            bundle['assets/datatables/' + name.lower()] = f.read()
    with open(os.path.join(folder, 'datatables.bundle'), 'w', encoding='utf-8') as f:
        json.dump(bundle, f)
    listing = {'datatable': [{'version': 1, 'assetname': 'datatables', 'uri': 'datatables.bundle'}]}
    with open(os.path.join(folder, 'AssetFileList.json'), 'w', encoding='utf-8') as f:
        json.dump(listing, f)
    return site


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--port', type=int, default=8000)
    parser.add_argument('--version', default='1.0.0')
    args = parser.parse_args()
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=make_site(args.version))
    http.server.ThreadingHTTPServer(('0.0.0.0', args.port), handler).serve_forever()


if __name__ == '__main__':
    main()
