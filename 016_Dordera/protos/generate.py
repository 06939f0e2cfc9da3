#!/usr/bin/env python3
"""Regenerates ../src/Generated/*.cs from the .proto files here with Grpc.Tools' protoc and
grpc_csharp_plugin (server side only), then drops every top-level class or enum that the first
commit already holds (the reflection classes of services, adapters and faults, the enums of
Generated.cs, and the messages of Connection.cs, Values.cs and Iso14229Node.cs), so that each
class is built from one copy. Usage: python3 generate.py <path of grpc.tools/<version>/tools/<os_arch>>"""
import glob, os, re, subprocess, sys

here = os.path.dirname(os.path.abspath(__file__))
tools = sys.argv[1]
include = os.path.join(tools, '..', '..', 'build', 'native', 'include')
out = os.path.join(here, '..', 'src', 'Generated')
proto_dir = os.path.join(here, '..', 'src', 'Dordera', 'ProdCom', 'Proto')
os.makedirs(out, exist_ok=True)
for old in glob.glob(os.path.join(out, '*.cs')):
    os.remove(old)
subprocess.check_call([os.path.join(tools, 'protoc'), '-I' + here, '-I' + include,
                       '--csharp_out=' + out, '--grpc_out=' + out, '--grpc_opt=no_client',
                       '--plugin=protoc-gen-grpc=' + os.path.join(tools, 'grpc_csharp_plugin')]
                      + sorted(glob.glob(os.path.join(here, '*.proto'))))

held = set()
for path in glob.glob(os.path.join(proto_dir, '*.cs')):
    held.update(re.findall(r'^\s*public (?:static |sealed )*(?:partial )?(?:class|enum) (\w+)', open(path).read(), re.M))

start = re.compile(r'^  public (?:static |sealed )*(?:partial )?(?:class|enum) (\w+)')
for path in glob.glob(os.path.join(out, '*.cs')):
    lines = open(path).read().split('\n')
    kept, i = [], 0
    while i < len(lines):
        m = start.match(lines[i])
        if m and m.group(1) in held:
            # drop the comments and attributes written above the type, then the type itself
            while kept and (kept[-1].startswith('  ///') or kept[-1].startswith('  [')):
                kept.pop()
            while lines[i] != '  }':
                i += 1
            i += 1
            continue
        kept.append(lines[i])
        i += 1
    open(path, 'w').write('\n'.join(kept))
