#!/usr/bin/env bash
# Stand-in for the tax authority's PKI and card personalisation: makes the test CA (also the TaxCore
# PKI root), the TaxCore stand-in's TLS certificate, the TaxCore RSA key pair, the card's own key and
# certificate (UID, TIN, API URL, AIA as a TaxCore card certificate carries them), and a SoftHSM2
# token holding the card key and certificate (the PKCS#11 side of the card).
# Reads Pin/Uid/Tin/ApiUrl from stubs/PCSC/card.json. Does nothing when stubs/certs/ca.pem exists.
# SoftHSM2: export SOFTHSM2_CONF=<repo>/stubs/certs/softhsm2.conf, module /usr/lib/softhsm/libsofthsm2.so.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="$here/certs"
json="$here/PCSC/card.json"
[ -f "$out/ca.pem" ] && exit 0

field() { sed -n "s/.*\"$1\"[[:space:]]*:[[:space:]]*\"\([^\"]*\)\".*/\1/p" "$json" | head -n1; }
PIN="$(field Pin)"; UID_="$(field Uid)"; TIN="$(field Tin)"; API="$(field ApiUrl)"
CN="$(field CommonName)"; O="$(field Organization)"; OU="$(field OrganizationUnit)"
STREET="$(field StreetAddress)"; L="$(field Locality)"; ST="$(field State)"; C="$(field Country)"
MODULE="${SOFTHSM2_MODULE:-/usr/lib/softhsm/libsofthsm2.so}"

rm -rf "$out.tmp" && mkdir -p "$out.tmp" && cd "$out.tmp"

# Test CA (the TaxCore PKI root).
openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.pem -days 3650 -sha256 \
  -subj "/C=$C/O=Daltedor Test TaxCore/CN=Daltedor Test TaxCore Root CA" \
  -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
  -addext "subjectKeyIdentifier=hash" 2>/dev/null

# TLS server certificate of the TaxCore stand-in.
openssl req -newkey rsa:2048 -nodes -keyout taxcore-server.key -out taxcore-server.csr -subj "/CN=localhost" 2>/dev/null
cat > server.ext <<X
basicConstraints=CA:FALSE
keyUsage=critical,digitalSignature,keyEncipherment
extendedKeyUsage=serverAuth
subjectAltName=DNS:localhost,IP:127.0.0.1
authorityKeyIdentifier=keyid
X
openssl x509 -req -in taxcore-server.csr -CA ca.pem -CAkey ca.key -CAcreateserial -days 825 -sha256 \
  -extfile server.ext -out taxcore-server.pem 2>/dev/null
openssl pkcs12 -export -inkey taxcore-server.key -in taxcore-server.pem -certfile ca.pem \
  -out taxcore-server.pfx -passout pass: 

# TaxCore key pair (TAXCORE PUBLIC KEY, audit-package encryption, audit-proof signing).
openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048 -out taxcore.key 2>/dev/null
openssl pkey -in taxcore.key -pubout -out taxcore.pem

# The card's own key and certificate.
openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048 -out card.key 2>/dev/null
openssl req -new -key card.key -out card.csr \
  -subj "/C=$C/ST=$ST/L=$L/street=$STREET/O=$O/OU=$OU/CN=$CN/serialNumber=$UID_" 2>/dev/null
cat > card.ext <<X
basicConstraints=CA:FALSE
keyUsage=critical,digitalSignature,keyEncipherment
extendedKeyUsage=clientAuth
authorityKeyIdentifier=keyid
authorityInfoAccess=caIssuers;URI:http://localhost:7080/ca.cer
1.3.6.1.4.1.49952.3.5=ASN1:UTF8String:$API
1.3.6.1.4.1.49952.3.6=ASN1:UTF8String:$TIN
X
openssl x509 -req -in card.csr -CA ca.pem -CAkey ca.key -CAcreateserial -days 825 -sha256 \
  -extfile card.ext -out card.pem 2>/dev/null
openssl pkcs12 -export -inkey card.key -in card.pem -certfile ca.pem -out card.pfx -passout pass: 
rm -f ./*.csr ./*.ext ./*.srl

# SoftHSM2 token holding card.key + card.pem under one CKA_ID (PIN = card PIN).
mkdir -p softhsm/tokens
printf 'directories.tokendir = %s/softhsm/tokens\nobjectstore.backend = file\nlog.level = ERROR\n' "$out" > softhsm2.conf
printf 'directories.tokendir = %s/softhsm/tokens\nobjectstore.backend = file\nlog.level = ERROR\n' "$out.tmp" > softhsm2.tmp.conf
export SOFTHSM2_CONF="$out.tmp/softhsm2.tmp.conf"
softhsm2-util --init-token --free --label "DALTEDOR $UID_" --pin "$PIN" --so-pin "$PIN$PIN" >/dev/null
openssl pkcs8 -topk8 -nocrypt -in card.key -out card.p8
softhsm2-util --import card.p8 --token "DALTEDOR $UID_" --label "$UID_" --id 01 --pin "$PIN" >/dev/null
openssl x509 -in card.pem -outform der -out card.der
pkcs11-tool --module "$MODULE" --token-label "DALTEDOR $UID_" --login --pin "$PIN" \
  --write-object card.der --type cert --id 01 --label "$UID_" >/dev/null
rm -f card.p8 card.der softhsm2.tmp.conf

cd "$here" && rm -rf "$out" && mv "$out.tmp" "$out"
echo "make-certs: wrote $out"
